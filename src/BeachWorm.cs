/*
 * A worm segment that tracks whether it overlaps a small water collider. While it does, it ignores
 * freezing, napalm, shock, explosions, bomb death and god-finger explosions by skipping the base
 * handlers.
 */
using UnityEngine;

public class BeachWorm : WormPart
{
	public override void CollideAction(Collider2D collider)
	{
		base.CollideAction(collider);
		string name = Helper.GetName(collider.gameObject.name);

		// Only this collider name changes inWater: entering sets it and exiting clears it, while
		// any other contact leaves it as it is.
		if(name == "WaterColliderSmall")
		{
			inWater = true;
		}
	}
	
	public override void OnCollideExit(Collider2D collider)
	{
		string name = Helper.GetName(collider.gameObject.name);

		if(name == "WaterColliderSmall")
		{
			inWater = false;
		}
	}
	
	public override void Freeze()
	{
		if(!inWater) base.Freeze();
	}
	
	public override void Napalm()
	{
		if(!inWater) base.Napalm();
	}
	
	public override void Shock(bool force = false)
	{
		if(!inWater) base.Shock(force);
	}
	
	public override void Explosion(float damage)
	{
		if(!inWater) base.Explosion(damage);
	}
	
	public override void BombDeath()
	{
		if(!inWater) base.BombDeath();
	}
	
	public override void GodFingerExplosion(float damage)
	{
		if(!inWater) base.GodFingerExplosion(damage);
	}
}
