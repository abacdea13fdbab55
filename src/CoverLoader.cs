using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Places the level's covers (bushes, leaves...) from the prefab named as each cover's type; covers
/// marked top go above the bugs' panel. They stay for the whole level, restarts included.
/// </summary>
public class CoverLoader : MonoBehaviour
{
	public static CoverLoader Instance { get; private set; }

	public GameObject[] covers;

	void Awake()
	{
		Instance = this;
	}

	public void Load(List<CoverData> coversData)
	{
		if (coversData == null)
		{
			return;
		}

		foreach (CoverData data in coversData)
		{
			GameObject prefab = covers.FirstOrDefault(c => c.name == data.type);
			if (prefab == null)
			{
				Debug.LogWarning("No cover prefab for " + data.type);
				continue;
			}
			Cover cover = Helper.Instantiate(prefab, Helper.GetPanel(data.top ? "TopBugsPanel" : "BugsPanel")).GetComponent<Cover>();
			cover.closed = data.closed;
			cover.Setup(data);
		}
	}
}
