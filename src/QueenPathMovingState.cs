/*
 * Steers a Queen around a closed loop of path points and lays eggs in batches on the way. On start
 * it heads for the nearest point, or the point it was last heading to. Within 70 units of a point
 * it takes the next point in its turn direction while turns remain, then heads outward to twice
 * the current target. Laying waits a random 3.5–8.5 s, lays up to five eggs 1.5 s apart, and stops
 * for good once maxEggs is reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class QueenPathMovingState : MoveState
{
	protected Vector2 previousTarget;

	protected List<Vector2> path = new List<Vector2>();

	private float spawnDelay;
	private float spawningTimer;

	private float eggTimer;
	private float eggDelay = 1.5f;
	private int eggsToSpawn;


	public QueenPathMovingState(List<Vector2> path)
	{
		this.path = path;
		this.previousTarget = Vector2.zero;
		this.spawnDelay = UnityEngine.Random.Range(3.5f, 8.5f);
	}

	public override void OnStateStarted(FiniteStateAutomaton fsa)
	{
		base.OnStateStarted(fsa);

		Vector2 position = (owner as Enemy).transform.position;
		// A zero vector stands for having no earlier target, so the nearest path point is searched
		// for.
		if(previousTarget == Vector2.zero)
		{
			Vector2 nearestTarget = path[0];
			for(int i = 1; i < path.Count; i++)
			{
				if(Vector2.Distance(nearestTarget, position) > Vector2.Distance(path[i], position))
				{
					nearestTarget = path[i];
				}
			}
			(owner as Enemy).SetTarget(nearestTarget);
		}
		else
		{
			(owner as Enemy).SetTarget(previousTarget);
		}

		eggsToSpawn = 5;
	}

	public override StateResult OnStateWorking(FiniteStateAutomaton fsa)
	{
		Queen enemy = owner as Queen;

		if(Vector2.Distance(enemy.Target, enemy.transform.position) < 70)
		{
			if(enemy.turns > 0)
			{
				enemy.turns--;
				enemy.SetTarget(SelectNext(enemy.Target, enemy.clockwise));
			}
			else
			{
				// Doubling the target sends the queen outward along the line from the origin; for
				// example, (200, 100) becomes (400, 200).
				enemy.SetTarget(2 * enemy.Target);
			}
		}
		else
		{
			if(enemy.turns > 0)
			{
				if(enemy.spawnedEggs >= enemy.maxEggs)
				{
					enemy.turns = 0;
					enemy.SetTarget(2 * enemy.Target);
				}
				else
				{
					if(spawningTimer > spawnDelay)
					{
						if(eggTimer > eggDelay)
						{
							if(eggsToSpawn > 0)
							{
								Audio.SoundManager.Singleton.PlaySoundAndForget("Plant");
								UnityEngine.GameObject obj = Helper.InstantiateBug(enemy.egg, enemy.transform.position, Quaternion.identity, false);
								Egg egg = obj.GetComponent<Egg>();
								egg.SetStartingTransition(enemy.transform.right, -1);
								eggsToSpawn--;
								enemy.spawnedEggs++;
								eggTimer = 0;
							}
							else
							{
								// After five eggs the batch resets, so the next batch waits a full
								// spawnDelay again.
								spawningTimer = 0;
								eggTimer = 0;
								eggsToSpawn = 5;
							}
						}
						else
						{
							// The egg timers use plain Time.deltaTime, so unlike the movement they
							// ignore LevelController's speed.
							eggTimer += Time.deltaTime;
						}
					}
					else
					{
						spawningTimer += Time.deltaTime;
					}
				}
			}
		}

		return base.OnStateWorking(fsa);
	}

	public override void OnStateFinished(FiniteStateAutomaton fsa)
	{
		spawningTimer = 0;
		eggTimer = 0;
	}

	protected Vector2 SelectNext(Vector2 target, bool clockwise)
	{
		int index = -1;
		for(int i = 0; i < path.Count; i++)
		{
			if(path[i] == target)
			{
				index = i;
				break;
			}
		}

		// Clockwise steps backward through path, wrapping from 0 to the last index;
		// counterclockwise steps forward, wrapping to 0. For example, with 4 points, index 0
		// clockwise gives 3.
		if(clockwise)
		{
			if(index == 0)
			{
				index = path.Count - 1;
			}
			else
			{
				index--;
			}
		}
		else
		{
			if(index == path.Count - 1)
			{
				index = 0;
			}
			else
			{
				index++;
			}
		}
		// Stored so that a later start of this state resumes toward this point.
		previousTarget = path[index];
		return path[index];
	}
}
