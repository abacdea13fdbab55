/*
 * On start, asks the shared explosion generator to hit enemies within radius. Each enemy hit takes
 * damage through the callback.
 */
using UnityEngine;

public class GodFingerExplosion : PowerUpObject {
	public float radius;
	public float damage;
	
	void Start() {
		ExplosionGenerator.Instance.Generate(transform.position, radius, radius, 0f, damage, GodFingerExplosionCallback);
	}
	
	void GodFingerExplosionCallback(Enemy enemy, float damage) {
		enemy.GodFingerExplosion(damage);
	}
}
