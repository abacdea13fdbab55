// Stand-in for Unity Ads (UnityEngine.Advertisements): a video is always ready, and a show ends watched to the end
// (ShowResult.Finished), reported from the next frame through Host.Later, never inside the call.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId)
		{
			isInitialized = true;
			Debug.Log("Unity Ads: initialized " + appId);
		}

		public static bool isReady(string zoneId = null)
		{
			return true;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Unity Ads: showing video " + zoneId);
			Host.Later(() => {
				if(options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Finished);
			});
		}
	}
}
