/*
 * Releases two toSpawn bugs when it dies by bomb or god finger, explodes off screen, or eats. The
 * level event is told about the two extra enemies before both are spawned and tied to that event.
 */
using UnityEngine;

public class Splitter : SmallBug
{
	public GameObject toSpawn;
	public int spawnCount;
	public float distanceCoef;

	public override void BombDeathAction()
	{
		Split();
		base.BombDeathAction();
	}

	public override void GodFingerExplosionAction(float damage)
	{
		BombDeath();
	}

	public virtual void Split()
	{
		// The facing is turned ±80° and those offsets are subtracted, so the two children appear
		// to each side and slightly behind, distanceCoef units away.
		Vector3 rotation1 = Helper.RotateVector(transform.right, -80);
		Vector3 rotation2 = Helper.RotateVector(transform.right, 80);

		levelEvent.CustomEnemiesSpawned(2);
		GameObject obj1 = Helper.InstantiateBug(toSpawn, transform.position - distanceCoef * rotation1, transform.rotation);
		obj1.SendMessage("SetupEvent", levelEvent);
		GameObject obj2 = Helper.InstantiateBug(toSpawn, transform.position - distanceCoef * rotation2, transform.rotation);
		obj2.SendMessage("SetupEvent", levelEvent);
	}

	public override void OutOfScreenExplode()
	{
		Split();
		base.OutOfScreenExplode();
	}

	public override void Eat()
	{
		Food.Instance.TakeDamage(damage);
		Split();
		Squash();
	}
}
