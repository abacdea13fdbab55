using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A part of a worm boss. The spawned part is the head: Setup gives it its body, a chain of parts
/// linked head to tail by nextPart, each following the part ahead at distanceBetweenParts. Only
/// body parts take damage, every 100 of it one step of the boss bar (WormPartDamaged); a body part
/// out of hp dies (WormDeath), the head dies with its last body part, and the head's death ends
/// the worm (WormDied) and takes what is left of it along.
/// </summary>
public class WormPart : Enemy
{
	/// <summary>
	/// Live parts of every worm, heads included.
	/// </summary>
	public static int wormPartsNumber;
	public static event Callback WormDied;
	public static event Callback WormPartDamaged;

	// Prefab of the body parts; the head is cloned when empty.
	public GameObject bodyPart;
	// BossSplash left where a part dies; may be empty.
	public GameObject splash;

	[HideInInspector]
	public WormPart nextPart;

	private WormPart leader;
	private bool body;
	private bool removed;
	private float distance;

	/// <summary>
	/// Values below zero (not given in the level) fall back to the bug's data, then to the prefab.
	/// </summary>
	public void Setup(float hp, int partsNumber, float distanceBetweenParts)
	{
		if (partsNumber < 1)
		{
			partsNumber = (bugData != null && bugData.partsNumber > 0) ? bugData.partsNumber : 1;
		}
		if (distanceBetweenParts < 0 && bugData != null)
		{
			distanceBetweenParts = bugData.distance;
		}

		wormPartsNumber++;
		WormPart last = this;
		for (int i = 1; i < partsNumber; i++)
		{
			// Laid out in a line behind the head.
			Vector3 position = transform.localPosition - transform.right * distanceBetweenParts * i;
			WormPart part = Helper.InstantiateBug(bodyPart != null ? bodyPart : gameObject, position, transform.localRotation).GetComponent<WormPart>();
			part.body = true;
			part.immuneRigidbody = true;
			part.levelEvent = null;
			part.withLoot = false;
			part.distance = distanceBetweenParts;
			if (hp >= 0)
			{
				part.hp = part.maxHp = hp;
			}
			part.leader = last;
			part.nextPart = null;
			last.nextPart = part;
			last = part;
			wormPartsNumber++;
		}
	}

	/// <summary>
	/// The head takes one of the level's paths.
	/// </summary>
	public void SetupPaths(List<List<Vector2>> paths)
	{
		SetupPath(paths[Random.Range(0, paths.Count)]);
	}

	public override void Init()
	{
		if (body)
		{
			fsa.SetState(new KinematicState());
		}
		else
		{
			base.Init();
		}
	}

	public override void UnpausedState()
	{
		base.UnpausedState();
		if (body && leader != null)
		{
			Vector2 offset = leader.transform.position - transform.position;
			if (offset.magnitude > distance)
			{
				transform.position += (Vector3)(offset - offset.normalized * distance);
			}
			if (offset != Vector2.zero)
			{
				transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg);
			}
		}
	}

	public override void OnDamageAction(float damage, DeathDelegate deathFunc)
	{
		if (body)
		{
			Hit(damage);
			if (hp <= 0)
			{
				WormDeath();
			}
		}
	}

	public override void BombDeathAction()
	{
		WormDeath();
	}

	public virtual void WormDeath(bool splashFade = true)
	{
		if (destroyed)
		{
			return;
		}
		if (splash != null)
		{
			GameObject bossSplash = Instantiate(splash, transform.position, Quaternion.identity) as GameObject;
			bossSplash.GetComponent<BossSplash>().fadeOnFinish = splashFade;
		}
		Audio.SoundManager.Singleton.PlaySoundAndForget(deathSoundName);
		Die();
	}

	public override void RemoveSelf()
	{
		if (!removed)
		{
			removed = true;
			wormPartsNumber--;
			// The bar loses whatever the part had left, however it died.
			if (body && hp > 0)
			{
				Hit(hp);
			}

			if (!body)
			{
				WormPart part = nextPart;
				nextPart = null;
				while (part != null)
				{
					WormPart next = part.nextPart;
					part.leader = null;
					part.nextPart = null;
					part.WormDeath();
					part = next;
				}
				if (WormDied != null)
				{
					WormDied();
				}
			}
			else if (leader != null)
			{
				leader.nextPart = nextPart;
				if (nextPart != null)
				{
					nextPart.leader = leader;
				}
				WormPart head = leader;
				while (head.leader != null)
				{
					head = head.leader;
				}
				if (head.nextPart == null)
				{
					head.WormDeath();
				}
			}
		}
		base.RemoveSelf();
	}

	private void Hit(float damage)
	{
		for (float left = Mathf.Min(damage, hp); left > 0; left -= 100)
		{
			if (WormPartDamaged != null)
			{
				WormPartDamaged();
			}
		}
		hp -= damage;
	}
}
