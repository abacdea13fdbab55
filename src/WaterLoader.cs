/*
 * Instantiates water prefabs under TopBugsPanel for a level, matching each entry's type to a
 * prefab name and passing the entry to its Water component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WaterLoader : MonoBehaviour
{
	private static WaterLoader _instance;
	public static WaterLoader Instance
	{
		get {
			return _instance;
		}
	}

	public GameObject[] water;

	void Awake()
	{
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy(gameObject);
		}
	}

	public void Load(List<WaterData> waterData)
	{
		// A null list means the level has no water.
		if (waterData != null) {
			foreach (WaterData data in waterData) {
				// First throws InvalidOperationException when no prefab name equals data.type.
				var water = Helper.Instantiate(this.water.Where(w => w.name == data.type).First(), Helper.GetPanel("TopBugsPanel"));
				water.GetComponent<Water>().Setup(data);
			}
		}
	}
}
