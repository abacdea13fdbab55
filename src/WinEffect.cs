/*
 * Runs the end-of-level sequence and opens the win/lose screen when destroyed. On success, it
 * removes off-screen non-worm enemies and spreads duration over those left, for example 3 over 6
 * enemies gives 0.5. After each delay it triggers the win effect of the last live enemy. It
 * removes itself once all enemies are destroyed and no worm parts or loot remain, waiting one more
 * second if worms existed at the start. On failure, it removes itself after one delay.
 */
using UnityEngine;
using System.Linq;

public class WinEffect : PauseBehaviour
{
	public float duration;
	
	private float delay;
	
	private bool delayWinLose;
	
	protected override void Awake()
	{
		base.Awake();
		TutorialPanel.Instance.Enable(string.Empty);
		delayWinLose = WormPart.wormPartsNumber > 0;
		if(Objective.Completed)
		{
			foreach(GameObject e in Enemy.enemies.Keys)
			{
				if(!Helper.OnScreen(e.transform.position) && !e.name.Contains("Worm"))
				{
					Enemy.enemies[e].RemoveSelf();
				}
			}
			delay = (Enemy.enemies.Count > 0) ? (duration / Enemy.enemies.Count) : 0.5f;
		}
		else 
		{
			delay = 1;
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		TutorialPanel.Instance.Disable();
		LevelController.Instance.OpenWinLose();
	}
	
	public override void FinishedState()
	{
		if(timer >= delay)
		{
			if(Objective.Completed)
			{
				if(Enemy.enemies.Values.All(e => e.destroyed) && WormPart.wormPartsNumber == 0)
				{
					if(Loot.lootObjects.Count == 0 && !destroyed)
					{
						destroyed = true;
						if(delayWinLose) Invoke("RemoveSelf", 1);
						else RemoveSelf();
					}
				}
				else
				{
					if(Enemy.enemies.Where(e => !e.Value.destroyed).Count() != 0)
					{
						Enemy.enemies.Where(e => !e.Value.destroyed).Last().Value.WinEffect();
					}
					
					timer = 0;
				}
			}
			else RemoveSelf();
		}
		else UpdateTimer(1.0f / Time.timeScale);
	}
}
