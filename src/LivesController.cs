/*
 * Keeps the life count and the refill clock in player prefs as a persistent singleton. While
 * settings are loaded and lives are below the maximum, Update adds one life per elapsed refill
 * period and formats the countdown. Property setters only mark changes, and the actual Save
 * happens once per frame in Update. Pausing during an unfinished level leaves a flag in prefs. If
 * the game is next started fresh rather than resumed, Awake deducts a life for that flag.
 */
using System;
using ScriptableObjects;
using UnityEngine;

public class LivesController : MonoBehaviour
{
    private static LivesController _instance;
    [HideInInspector]
    public TimeSpan timer;
    
    private bool loaded;

    /// <summary>
    /// Prefs key for the flag that records a pause during a running level.
    /// </summary>
    private const string _lifeLostKey = "LifeLost";
    
    /// <summary>
    /// Dirty flag; Update saves prefs once and clears the flag.
    /// </summary>
    private bool _propertyChanged;
    
    private int _livesCount;
    private DateTime _restoreTimerStart;

    public static LivesController Instance
    {
        get { return _instance; }
    }

    public int LivesCount
    {
        get { return _livesCount; }
        // Every change is persisted and broadcast as "SetLives" so listeners can refresh.
        private set
        {
            _livesCount = value;
            PlayerPrefsExt.SetInt("Lives Count", value);
            _propertyChanged = true;
            Messenger.Broadcast("SetLives");
        }
    }

    private DateTime restoreTimerStart
    {
        get { return _restoreTimerStart; }
        set
        {
            _restoreTimerStart = value;
            // Stored as text and parsed back with Convert.ToDateTime in SetProperties.
            PlayerPrefsExt.SetString("Restore Timer Start", value.ToString());
            _propertyChanged = true;
        }
    }

    private void Awake()
    {
        if (_instance)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;
        }
        
        // The order matters: stored values are loaded first, then any pending lost-life flag is
        // charged, then loaded is set if settings are already available.
        SetProperties();
        LifeLostReset(true);
        SettingsLoaded();
    }

    private void OnEnable()
    {
        GameSettings.OnGameSettingsLoaded += SettingsLoaded;
    }

    private void OnDisable()
    {
        GameSettings.OnGameSettingsLoaded -= SettingsLoaded;
    }

    private void SettingsLoaded()
    {
        if (GameSettings.Instance != null && GameSettings.Instance.loaded)
        {
            loaded = true;
        }
    }

    private void SetProperties()
    {
        if (!PlayerPrefsExt.HasKey("Lives Count")) {
            // A first run starts with full lives and the minimum date, so the refill clock has no
            // start time yet.
            _livesCount = GameSettings.Instance.maxLivesCount;
            PlayerPrefsExt.SetInt("Lives Count", GameSettings.Instance.maxLivesCount);
            _propertyChanged = true;
        } else {
            _livesCount = PlayerPrefsExt.GetInt("Lives Count");
        }

        if (!PlayerPrefsExt.HasKey("Restore Timer Start"))
        {
            _restoreTimerStart = DateTime.MinValue;
            PlayerPrefsExt.SetString("Restore Timer Start", _restoreTimerStart.ToString());
            _propertyChanged = true;
        } else {
            _restoreTimerStart = Convert.ToDateTime(PlayerPrefsExt.GetString("Restore Timer Start"));
        }
    }

    public string RestorTime { get; private set; }

    private void Update ()
    {
        if (loaded && LivesCount < GameSettings.Instance.maxLivesCount)
        {
            // Example: refill time 600 s and 1300 s elapsed give 2 lives added, capped at the max.
            // The timer then moves on by the 1200 s used, so the leftover 100 s counts.
            var dif = DateTime.Now.Subtract(restoreTimerStart);
            var difSeconds = (int)dif.TotalSeconds;
            var addCount = difSeconds / GameSettings.Data.lifeRefillTime;
            
            // The remaining time is the refill period minus the elapsed time, shown as mm:ss, e.g.
            // 600 s minus 130 s gives "07:50".
            timer = new TimeSpan(0, 0, GameSettings.Data.lifeRefillTime).Subtract(dif);
            RestorTime = string.Format("{0:D2}:{1:D2}", timer.Minutes, timer.Seconds);

            if (difSeconds >= GameSettings.Data.lifeRefillTime) {
                for (; LivesCount < GameSettings.Instance.maxLivesCount && addCount > 0; addCount--) {
                    LivesCount++;
                }

                restoreTimerStart = restoreTimerStart.AddSeconds(difSeconds - difSeconds % GameSettings.Data.lifeRefillTime);
            }
        }

        if (_propertyChanged) {
            PlayerPrefsExt.Save();
            _propertyChanged = false;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (LevelController.Instance != null && LevelController.Instance.state != LevelState.Finished)
            {
                PlayerPrefsExt.SetInt(_lifeLostKey, 1);
                PlayerPrefsExt.Save();
            }
        }
        else
        {
            LifeLostReset(false);
        }
    }

    private void LifeLostReset(bool lifeLost)
    {
        // Only acts when the flag is set. The flag is cleared either way, but a life is taken only
        // when called from Awake, so resuming from a pause costs nothing.
        if (PlayerPrefsExt.GetInt(_lifeLostKey) == 1)
        {
            PlayerPrefsExt.SetInt(_lifeLostKey, 0);
            PlayerPrefsExt.Save();
            
            if (lifeLost) {
                LifeLost();
            }
        }
    }

    public void LifeLost()
    {
        // A life lost at zero is ignored.
        if (LivesCount == 0) {
            return;
        }

        // The refill clock starts only when the count drops from full; later losses keep the
        // running clock.
        if (LivesCount == GameSettings.Instance.maxLivesCount) {
            restoreTimerStart = DateTime.Now;
        }

        LivesCount--;
    }

    public void AddLives(int livesAmount)
    {
        var newValue = LivesCount + livesAmount;

        // The total is capped at the maximum, e.g. 3 lives plus 5 with a maximum of 5 gives 5.
        if (newValue > GameSettings.Instance.maxLivesCount) {
            newValue = GameSettings.Instance.maxLivesCount;
        }

        LivesCount = newValue;
    }
}
