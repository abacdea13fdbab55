using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Level analytics, placed in the Game scene: level progression and the juice earned and spent.
/// </summary>
public class GameAnalyticsManager : MonoBehaviour
{
	public static GameAnalyticsManager Instance { get; private set; }
	
	void Awake()
	{
		Instance = this;
	}
	
	void OnDestroy()
	{
		if(Instance == this) Instance = null;
	}
	
	public void SubmitProgressEvent(int levelId, GA_Progression.GAProgressionStatus status, int score)
	{
		GameAnalytics.NewProgressionEvent(status, "level_" + levelId, score);
	}
	
	public void SubmitResourceEvent(GA_Resource.GAResourceFlowType flowType, int amount)
	{
		GameAnalytics.NewResourceEvent(flowType, "juice", amount, "level", "level_" + Global.LevelId);
	}
}
