/*
 * Limits a power-up to maxTaps taps on enemies. Each Tap updates the timer sprite's colour and
 * fill, then spawns an explosion linking the tapped enemy to nearby eligible enemies. Awake
 * publishes the instance for static access, and the last tap removes the power-up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ThunderFinger : ReplacablePowerUp {
	
	private static ThunderFinger _instance;
	public int maxTaps, maxEnemies, maxDistance;
	public GameObject thunderExplosion;
	public float radius;
	private int tapped = 0;

	public static ThunderFinger Instance {
		get {
			return _instance;
		}
	}

	public void Tap(Enemy enemy){
		tapped++;
		// Fraction of taps used. For example, with maxTaps 4 and tapped 1 it is 1 - 3/4 = 0.25,
		// which is then compared with step1 and step2.
		float percent = 1- (float)(maxTaps - tapped)/maxTaps;
		
		if (percent <= step1)
			timerSprite.color = color1;
		else if (percent > step1 && percent <= step2)
			timerSprite.color = color2;
		else 
			timerSprite.color = color3;
		
		// Fill drops from 1 toward 0.5; with maxTaps 4, one tap gives 7/8. The last tap sets it to
		// 0.
		timerSprite.fillAmount = (float)(2*maxTaps - tapped) / (2*maxTaps);
		ThunderFingerEffect (enemy);
		if (tapped >= maxTaps) {
			timerSprite.transform.parent.SendMessage("OnTimerOff");
			timerSprite.fillAmount = 0;
			DestroyReplacable ();
		}
	}

	protected override void Awake(){
		base.Awake ();
		_instance = this;
	}

	private void ThunderFingerEffect(Enemy enemy){
		
		// The four nearest qualifying enemies within maxDistance are kept, then reversed so the
		// farthest of them comes first.
		List<Enemy> closest = (Enemy.enemies.Values
		                       .ToList()
		                       .Where(e => (e != enemy 
		             && !e.name.Contains("FriendlyBug")
		                       && !e.immune
		             && !e.inWater
		                       && Vector2.Distance(enemy.transform.position, e.transform.position) < maxDistance))
		             	.OrderBy(e => Vector2.Distance(enemy.transform.position, e.transform.position))
		             	.Take(4)
		            	.Reverse()
		            	)
							.ToList();
		(Instantiate(thunderExplosion) as GameObject).GetComponent<ThunderFingerExplosion>().Setup(enemy, closest);
	}
}
