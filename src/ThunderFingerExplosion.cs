/*
 * After Setup, shocks the listed enemies one at a time, one every hitDelay, and removes itself
 * once the list is done. Each shock draws a thunder bolt from the killed enemy's position to the
 * target. The timer and animation are scaled by 1/timeScale, so they follow real time under slow
 * motion.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThunderFingerExplosion : PauseBehaviour
{
	public GameObject thunder;
	public float hitDelay;
	
	private bool started = false;
	private List<Enemy> enemies;
	
	private Vector2 killedEnemyPosition;
	
	private int shockedEnemies = 0;
	
	public void Setup(Enemy killedEnemy, List<Enemy> enemies)
	{
		killedEnemyPosition = killedEnemy.transform.position;
		this.enemies = enemies;
		started = true;
	}
	
	public override void UnpausedState()
	{
		if(started)
		{
			UpdateTimer(1.0f / Time.timeScale);
			if(timer > hitDelay)
			{
				timer = 0;

				if(shockedEnemies < enemies.Count)
				{
					ShockEnemy(enemies[shockedEnemies]);
					shockedEnemies++;
				}
				else RemoveSelf();
			}
		}
	}
	
	private void ShockEnemy(Enemy enemy)
	{
		if(enemy != null)
		{
			Vector2 killer = killedEnemyPosition;
			Vector2 target = enemy.transform.position;

			Vector2 dir = target - killer;
			float angle = Vector2.Angle(dir, Vector2.right);
			// Vector2.Angle is unsigned, so targets below the killer are given a negative angle.
			float sign = -dir.y;
			if(sign > 0) angle = -angle;

			GameObject thunderInst = Instantiate(thunder, killer, Quaternion.Euler(new Vector3(0, 0, angle))) as GameObject;
			thunderInst.GetComponent<Animator>().speed = 1.0f / Time.timeScale;
			Vector2 scale = thunderInst.transform.localScale;
			// The bolt is stretched to the distance at an x scale of one per 100 units; for
			// example, 250 units gives 2.5.
			scale.x = dir.magnitude / 100.0f;
			thunderInst.transform.localScale = scale;
			
			enemy.Shock(true);
		}
	}
}
