/*
 * An explosion that applies its effect once, in Start, so SetUp must run first to fill the fields
 * Start reads. Every registered enemy within radius is passed to the callback, with full damage if
 * it is also inside damageRadius and zero otherwise. Enemies that are not worm parts are pushed
 * outward with an impulse of size power. Mines in range are detonated.
 */
using UnityEngine;
using System.Linq;

public class Explosion : MonoBehaviour
{
	public GameObject crater;
	
	private float radius;
	private float damageRadius;
	private float power;
	private float damage;
	
	private ExplosionCallback Callback;
	
	private void Start()
	{
		Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, radius);
		Collider2D[] damageColliders = Physics2D.OverlapCircleAll(transform.position, damageRadius);
		
		for (int i = 0;i < colliders.Length;i++)
		{
			if(Enemy.enemies.ContainsKey(colliders[i].gameObject))
			{
				Vector2 forceDirection = ((Vector2)colliders[i].gameObject.transform.position - (Vector2)transform.position);
				
				Callback(Enemy.enemies[colliders[i].gameObject], damageColliders.Contains(colliders[i]) ? damage : 0);
				
				forceDirection = power * forceDirection.normalized;
				if(power != 0 && !(Enemy.enemies[colliders[i].gameObject] is WormPart))
				{
					colliders[i].rigidbody2D.AddForceAtPosition(forceDirection, new Vector2(transform.position.x + 0.05f, transform.position.y + 0.1f), ForceMode2D.Impulse);
				}
			}
			else
			{
				Mine mine = (colliders[i].gameObject.GetComponent<Mine>());
				if(mine)
				{
					mine.Explode();
				}
			}
		}
		// A zero-power explosion removes itself at once; any other power leaves a crater instead.
		if(power == 0) Destroy(gameObject);
		else Instantiate(crater, transform.position, Quaternion.identity);
	}
	
	public void SetUp(float radius, float damageRadius, float power, float damage, ExplosionCallback Callback)
	{
		this.radius = radius;
		this.power = power;
		this.damageRadius = damageRadius;
		this.damage = damage;
		this.Callback = Callback;
	}
}
