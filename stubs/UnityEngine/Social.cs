// Stand-in for the Unity engine (UnityEngine): Social with a local platform that has no user signed in; it logs each call
// and reports failure from the next frame.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore " + score + " to " + board);
			if (callback != null) Host.Later(() => callback(false));
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }

	public interface ISocialPlatform
	{
		void ShowLeaderboardUI();
		void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope);
	}

	class LocalPlatform : ISocialPlatform
	{
		public void ShowLeaderboardUI() { Debug.Log("Social: ShowLeaderboardUI"); }
		public void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) { Debug.Log("Social: ShowLeaderboardUI " + leaderboardID + " " + timeScope); }
	}
}
