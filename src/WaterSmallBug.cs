/*
 * A small bug that swims. Entering the small water collider switches it into a kinematic, shielded
 * swim mode, and leaving that collider switches it back. While swimming it ignores napalm,
 * freezing, bombs, shocks and explosions, and a freeze over water kills it outright.
 */
using UnityEngine;
using System.Linq;

public class WaterSmallBug : Enemy
{
	public override void WaterCollision()
	{
		
	}

	public override void WaterCollisionSmall()
	{
		// Not while coasting in UnguidedState, so a bug that has been knocked back is not switched
		// to swimming mid-slide.
		if(!inWater && !(fsa.curState is UnguidedState))
		{
			SwitchSwimState(true);
		}
	}
	
	public override void FreezeAction()
	{
		// Checks the colliders under the bug's position for any water type name, separately from
		// the inWater field.
		bool inWater = Physics2D.OverlapPointAll(transform.position).ToList().Where(c => Water.waterTypes.Contains(Helper.GetName(c.name))).ToList().Count > 0;
		if(inWater)
		{
			FrozenDeath();
		}
		else
		{
			base.FreezeAction();
		}
	}

	public override void OnCollideExit(Collider2D collider)
	{	
		string name = Helper.GetName(collider.gameObject.name);
		
		if(name == "WaterColliderSmall")
		{
			SwitchSwimState(false);
		}
	}

	public override void Napalm()
	{
		if(!inWater)
		{
			base.Napalm();
		}
	}
	
	public override void Freeze()
	{
		if(!inWater)
		{
			base.Freeze();
		}
	}
	
	public override void BombDeath()
	{
		if(!inWater)
		{
			base.BombDeath();
		}
	}
	
	public override void Shock(bool force)
	{
		if(!inWater)
		{
			base.Shock(force);
		}
	}
	
	public override void GodFingerExplosion(float damage)
	{
		if(!inWater)
		{
			base.GodFingerExplosion(damage);
		}
	}
	
	public override void Explosion(float damage)
	{
		if(!inWater)
		{
			base.Explosion(damage);
		}
	}

	private void SwitchSwimState(bool value)
	{
		// All the swim settings move together: the animation, frog shield, kinematic body and
		// immune rigidbody all follow inWater.
		inWater = value;
		animator.SetBool("Swim", inWater);
		frogShield = inWater;
		rigidbody2D.isKinematic = inWater;
		immuneRigidbody = inWater;
	}
}
