/*
 * Controls when Chartboost interstitials may show: not after a no-ads purchase, only past a
 * session count, and only once a time or games-played cooldown allows it. Closing the rate-us
 * alert calls Trigger, which caches an ad on MainMenu; the cache callback then tries to show it.
 * Showing or finishing an ad calls Reset, which moves the next allowed time forward and zeroes the
 * stored level count that OnLevelCompleted increments. Handlers are attached in OnEnable and
 * detached in OnDisable.
 */
using UnityEngine;

namespace Prime31
{
    public class ChartboostTrigger : MonoBehaviour
    {
        #region Singletone
        void Awake()
        {
            // The static flag keeps the first instance across loads; later ones remove only this
            // component.
            if (!created)
            {
                DontDestroyOnLoad(this);
                created = true;
            }
            else
                Destroy(this);

            Chartboost.init(androidAppID, androidAppSignature, iOSAppID, iOSAppSignature, true);
        }

        private static bool created = false;
        #endregion

        #region Static variables

        /// <summary>
        /// PlayerPrefs key counting levels completed since the last ad.
        /// </summary>
        private const string gamesPlayedKey = "ChartboostGamesPlayed";

        #endregion

        #region Local variables

        // Application Key, Signature can be changed on the inspector

        public string androidAppID = string.Empty;
        public string androidAppSignature = string.Empty;
        public string iOSAppID = string.Empty;
        public string iOSAppSignature = string.Empty;

        private string charboostLocation = "default";

        private bool isBouthNoads = false;

        #endregion

        #region Properties

        /// <summary>
        /// Timestamp from TimeUtils; it stays 0 until settings load, so the time condition holds
        /// until then.
        /// </summary>
        private int NextTimeForChartBoost { get; set; }

        #endregion

        #region Methods

        public void Trigger()
        {
            if(Application.loadedLevelName == "MainMenu")
                Chartboost.cacheInterstitial(charboostLocation);
        }

        void SettingsLoaded()
        {
            // Sets a start delay, so the time condition holds only after
            // chartboostAdTimeDelayAtStart has passed.
            NextTimeForChartBoost = GetCurrentTime() + GameSettings.Data.chartboostAdTimeDelayAtStart;
        }

        void OnEnable()
        {
            Chartboost.didFinishInterstitialEvent += didFinishInterstitialEvent;
            Chartboost.didFailToCacheInterstitialEvent += didFailToCacheInterstitialEvent;
            Chartboost.didCacheInterstitialEvent += didCacheInterstitialEvent;

            RateUsAlertManager.Closed += Trigger;

            GameSettings.OnGameSettingsLoaded += SettingsLoaded;
 
			Messenger.AddListener("OnLevelCompleted", OnLevelCompleted);
        }

        void OnDisable()
        {
            Chartboost.didFinishInterstitialEvent -= didFinishInterstitialEvent;
            Chartboost.didFailToCacheInterstitialEvent -= didFailToCacheInterstitialEvent;
            Chartboost.didCacheInterstitialEvent -= didCacheInterstitialEvent;

            RateUsAlertManager.Closed -= Trigger;

            GameSettings.OnGameSettingsLoaded -= SettingsLoaded;
            Messenger.RemoveListener("OnLevelCompleted", OnLevelCompleted);
        }

        private void ShowInterstitial(string name)
        {
            // Any nonzero NoAdsBought value disables ads entirely.
            bool result = PlayerPrefs.GetInt("NoAdsBought", 0) == 0;

            if (result)
            {
                bool canShow = false;

                // A zero setting drops that criterion. With both set, either one is enough.
                // Interval 0 checks only games played; with both 0 that is count >= 0, which is
                // always true. Count 0 checks only time. For example, with interval 300 and count
                // 3, two levels played and the time not yet reached gives no ad.
                if (GameSettings.Data.chartboostAdTimeInterval != 0 && GameSettings.Data.chartboostAdGamesPlayedCount != 0)
                {
                    canShow = GetCurrentTime() >= NextTimeForChartBoost ||
                              (PlayerPrefsExt.GetInt(gamesPlayedKey, 0) >=
                               GameSettings.Data.chartboostAdGamesPlayedCount);
                }
                else if (GameSettings.Data.chartboostAdTimeInterval == 0)
                {
                    canShow = PlayerPrefsExt.GetInt(gamesPlayedKey, 0) >= GameSettings.Data.chartboostAdGamesPlayedCount;
                }
                else if (GameSettings.Data.chartboostAdGamesPlayedCount == 0)
                {
                    canShow = GetCurrentTime() >= NextTimeForChartBoost;
                }

                // Needs strictly more sessions than chartboostAdSessionShow, so a setting of 2
                // allows ads from the third session.
                if (PlayerPrefsExt.GetInt("TotalSessionsNumber") > GameSettings.Data.chartboostAdSessionShow && canShow)
                {
                    // The cooldown restarts when the ad is shown and again when it finishes.
                    Reset();
                    Chartboost.showInterstitial(name);
                    Messenger.Broadcast("ShowChartboost");
                }
            }
        }

        private void Reset()
        {
            NextTimeForChartBoost = GetCurrentTime() + GameSettings.Data.chartboostAdTimeInterval;
            PlayerPrefsExt.SetInt(gamesPlayedKey, 0);
            PlayerPrefsExt.Save();
        }

        private void didFailToCacheInterstitialEvent(string location, string reason)
        {

        }

        private void didCacheInterstitialEvent(string reason)
        {
            // Shows only if still on MainMenu and an ad is cached for this location.
            if(Application.loadedLevelName == "MainMenu" && Chartboost.hasCachedInterstitial(charboostLocation))
                ShowInterstitial(charboostLocation);
        }

        private void didFinishInterstitialEvent(string location, string reason)
        {
            Reset();
            Messenger.Broadcast("CloseChartboost");
        }

		private void OnLevelCompleted()
		{
			// Saved at once so the count survives restarts.
			PlayerPrefsExt.SetInt(gamesPlayedKey, PlayerPrefsExt.GetInt(gamesPlayedKey, 0) + 1);
			PlayerPrefsExt.Save();
		}
		
        private int GetCurrentTime()
        {
            return TimeUtils.GetTimeStamp();
        }

        #endregion
    }
}
