using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Marks an object that belongs to one run of the level. On restart DestroyAll removes the marked
/// objects together with the run's events, spawners, enemies and loot; pooled enemies are only
/// switched off so their pool can hand them out again.
/// </summary>
public class DestroyOnRestart : MonoBehaviour
{
	private static List<GameObject> marked = new List<GameObject>();

	void Awake()
	{
		marked.Add(gameObject);
	}

	void OnDestroy()
	{
		marked.Remove(gameObject);
	}

	public static void DestroyAll()
	{
		List<GameObject> objects = marked.ToList();
		objects.AddRange(LevelEvent.events.Select(e => e.gameObject));
		objects.AddRange(Spawner.spawners.Select(s => s.gameObject));
		objects.AddRange(Enemy.enemies.Keys);
		objects.AddRange(Loot.lootObjects.Select(l => l.gameObject));

		foreach (GameObject obj in objects.Distinct())
		{
			if (obj == null)
			{
				continue;
			}
			Enemy enemy = obj.GetComponent<Enemy>();
			if (enemy != null && enemy.poollable)
			{
				obj.SetActive(false);
			}
			else
			{
				Destroy(obj);
			}
		}
	}
}
