/*
 * A small bug that explodes when tapped while unpaused or when killed by a bomb. It shakes the
 * camera, plays its death sound, spawns an explosion that forwards each hit enemy's damage to
 * Enemy.Explosion, and then dies.
 */
using UnityEngine;

public class BombBug : SmallBug
{
	public float radius;
	public float damageRadius;
	public float power;
	public float deathDamage;
	
	public override void OnTapUnpausedAction()
	{
		Explode();
	}
	
	public override void BombDeathAction()
	{
		Explode();
	}
	
	private void Explode()
	{
		Camera.main.gameObject.GetComponent<CameraShake>().SetShake(0.5f, 3);
		Audio.SoundManager.Singleton.PlaySoundAndForget(deathSoundName);
		ExplosionGenerator.Instance.Generate(transform.position, radius, damageRadius, power, deathDamage, ExplosionCallback);
		Die(true);
	}

	private void ExplosionCallback(Enemy enemy, float damage)
	{
		enemy.Explosion(damage);
	}
}
