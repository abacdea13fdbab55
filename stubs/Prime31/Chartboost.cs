// Stand-in for the Prime31 Chartboost plugin: caching an interstitial succeeds, and a shown interstitial is closed at once.
// Events fire from the frame loop (Host.Later).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class Chartboost
	{
		public static Action<string> didCacheInterstitialEvent;
		public static Action<string, string> didFailToCacheInterstitialEvent;
		public static Action<string, string> didFinishInterstitialEvent;

		static readonly HashSet<string> cached = new HashSet<string>();

		public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
		{
		}

		public static void cacheInterstitial(string location)
		{
			Host.Later(() => {
				cached.Add(location);
				if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location);
			});
		}

		public static bool hasCachedInterstitial(string location)
		{
			return cached.Contains(location);
		}

		public static void showInterstitial(string location)
		{
			cached.Remove(location);
			Debug.Log("Chartboost: interstitial " + location);
			Host.Later(() => { if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(location, "close"); });
		}
	}
}
