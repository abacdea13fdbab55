using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts Unity Ads with gameId and keeps the last level won (currentLevel), set by LevelController.
/// </summary>
public class UnityAdsController : MonoBehaviour
{
	public static UnityAdsController Instance { get; private set; }
	
	public string gameId;
	public int currentLevel;
	
	void Awake()
	{
		Instance = this;
		if(!Advertisement.isInitialized)
			Advertisement.Initialize(gameId);
	}
	
	void OnDestroy()
	{
		if(Instance == this) Instance = null;
	}
}
