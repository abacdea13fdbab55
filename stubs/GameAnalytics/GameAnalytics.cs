// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK): the event calls the game makes. Nothing is sent;
// each event is recorded in GameAnalytics.Recorded and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GA_Progression
	{
		public enum GAProgressionStatus
		{
			GAProgressionStatusStart,
			GAProgressionStatusComplete,
			GAProgressionStatusFail
		}
	}

	public class GA_Resource
	{
		public enum GAResourceFlowType
		{
			GAResourceFlowTypeSource,
			GAResourceFlowTypeSink
		}
	}

	public static class GameAnalytics
	{
		// Every event so far, one line each, as it was logged.
		public static readonly List<string> Recorded = new List<string>();

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, int score)
		{
			Record("progression " + progressionStatus + " " + progression01 + " score " + score);
		}

		public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Record("resource " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Record("business " + amount + " " + currency + " " + itemType + ":" + itemId + " cart " + cartType);
		}

		public static void NewDesignEvent(string eventName)
		{
			Record("design " + eventName);
		}

		static void Record(string line)
		{
			Recorded.Add(line);
			Debug.Log("GameAnalytics: " + line);
		}
	}
}
