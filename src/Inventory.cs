/*
 * Keeps the player's juice balance and per-power-up stock in a singleton that survives scene
 * loads, persisting them as JSON strings through PlayerPrefsExt. Awake builds the fixed item list,
 * seeds default preferences, loads them and applies first-run grants, in that order, because each
 * step reads what the previous one wrote. Power-ups are spent from stock first and otherwise
 * bought with juice. Stock added to a locked item is flagged temporary until SaveTemporary or
 * Restart decides its fate. Static events report changes, and Messenger listeners handle ad
 * rewards, preference sync and reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Per-power-up record: Price is in juice, Amount is owned stock, and Temporary marks stock added
/// while the item was still locked.
/// </summary>
public class InventoryItem
{
    public PowerUp Name { get; set;}
    public int Amount { get; set; }
    public int Price { get; set; }
    public bool Unlocked { get; set; }
    public bool Temporary { get; set; }
}

public class Inventory : MonoBehaviour {
    public delegate void JuiceChangedAction(int juice);
    public delegate void PowerUpAmountChanged(PowerUp name);
    public delegate void PowerUpUsedAction(PowerUp name, bool withJuice);

    /// <summary>
    /// Static events let subscribers listen without a reference to the instance; each one is raised
    /// only when it has subscribers.
    /// </summary>
    public static event JuiceChangedAction OnJuiceAdded;
    public static event JuiceChangedAction OnJuiceUsed;
    public static event JuiceChangedAction OnJuiceChanged;
    public static event PowerUpAmountChanged OnPowerUpAmountChanged;
    public static event PowerUpUsedAction OnPowerUpUsed;

    private static Inventory _instance;

    /// <summary>
    /// Holds the balance in the form produced by Utils.Pack; it is read and written only through
    /// the Juice property.
    /// </summary>
    int juice;
    /// <summary>
    /// Set once Load has run; until then, reading Juice loads from preferences first.
    /// </summary>
    bool isStart;
    /// <summary>
    /// Running total of juice spent on power-ups, increased by UseJuice.
    /// </summary>
    [HideInInspector]
    public int juiceSpend;

    public static Inventory Instance {
        get {
            return _instance;
        }
    }

    public int Juice {
        get {
            if (!isStart)
                Load();

            return Utils.Unpack(juice);
        }

        private set {
            juice = Utils.Pack(value);
        }
    }
    
    List<InventoryItem> _data;
    /// <summary>
    /// Guards GameSettingsLoaded so that first-run grants are applied at most once per instance.
    /// </summary>
    bool loaded;

    public int GetPrice(PowerUp name) {
        return GetItem(name).Price;
    }

    public int GetAmount(PowerUp name) {
        return GetItem(name).Amount;
    }

    /// <summary>
    /// RestoreFood is excluded even though it starts unlocked.
    /// </summary>
    public List<PowerUp> GetUnlocked() {
        return _data.Where(item => item.Unlocked && item.Name != PowerUp.RestoreFood).Select(item => item.Name).ToList();
    }

    public bool Unlocked(PowerUp name) {
        return GetItem(name).Unlocked;
    }

    public bool Available(PowerUp name) {
        return GetAmount(name) > 0;
    }

    public bool AvailableWithJuice(PowerUp name) {
        return Juice >= GetPrice(name);
    }

    /// <summary>
    /// RestoreFood goes back to the free amount from game settings and stays unlocked; every other
    /// item is emptied and locked.
    /// </summary>
    public void Reset(PowerUp name) {
        if(name == PowerUp.RestoreFood) {
            GetItem(name).Amount = GameSettings.Data.saveMeFree;
            GetItem(name).Unlocked = true;
            GetItem(name).Temporary = false;
        } else {
            GetItem(name).Amount = 0;
            GetItem(name).Unlocked = false;
            GetItem(name).Temporary = false;
        }
    }

    /// <summary>
    /// Sets stock to 5, replacing any existing amount rather than adding to it.
    /// </summary>
    public void UnlockAndAdd(PowerUp name) {
        GetItem(name).Amount = 5;
        GetItem(name).Unlocked = true;
    }
    
    /// <summary>
    /// Only stock granted to a still-locked item is wiped; stock of unlocked items survives.
    /// </summary>
    public void Restart(PowerUp name) {
        if(GetItem(name).Temporary && !GetItem(name).Unlocked)
            Reset(name);
    }

    /// <summary>
    /// Adding to a locked item flags it as temporary, so its stock is persisted only if
    /// SaveTemporary(true) later unlocks it.
    /// </summary>
    public void Add(PowerUp name, int amount = 1) {
        if(!GetItem(name).Unlocked)
            GetItem(name).Temporary = true;

        GetItem(name).Amount += amount;

        if (OnPowerUpAmountChanged != null)
            OnPowerUpAmountChanged(name);
    }

    /// <summary>
    /// Stock takes priority over juice: with two Katana owned, a use consumes one item and no
    /// juice, even if the balance could cover the price of 125. Both events fire even when neither
    /// source was available, with withJuice false.
    /// </summary>
    public void Use(PowerUp name) {
        var withJuice = false;

        if (Available(name)) {
            UseAmount(name);
            AvailabilityController.Instance.Use(name);
        } else if (AvailableWithJuice(name)) {
            withJuice = true;
            UseJuice(name);
            AvailabilityController.Instance.Use(name);
        }
        
        if (OnPowerUpAmountChanged != null)
            OnPowerUpAmountChanged(name);
        
        if (OnPowerUpUsed != null)
            OnPowerUpUsed(name, withJuice);
    }

    public void AddJuice(int amount) {
        Juice += amount;
        
        if (OnJuiceAdded != null)
            OnJuiceAdded(amount);
        
        if (OnJuiceChanged != null)
            OnJuiceChanged(Juice);
    }

    public void SetJuice(int amount) {
        Juice = amount;

        if (OnJuiceChanged != null)
            OnJuiceChanged(Juice);
    }

    /// <summary>
    /// Passing true keeps temporary items by unlocking them, and false empties them; either way
    /// they stop being temporary and everything is saved.
    /// </summary>
    public void SaveTemporary(bool saveToPrefs) {
        foreach (var item in _data.Where(item => item.Temporary)) {
            if(saveToPrefs) {
                item.Unlocked = true;
            } else {
                item.Amount = 0;
            }

            item.Temporary = false;
        }

        Save();
    }

    /// <summary>
    /// First throws InvalidOperationException for a power-up that is not in the list built by
    /// SetupData.
    /// </summary>
    InventoryItem GetItem(PowerUp name) {
        return _data.Where(x => x.Name == name).First();
    }

    /// <summary>
    /// Returns the name of the first temporary item in list order, or an empty string when none is
    /// temporary.
    /// </summary>
    public String GetTemporaryPowerUp() {
        foreach (var item in _data.Where(item => item.Temporary))
            return item.Name.ToString();

        return String.Empty;
    }

    void UseAmount(PowerUp name) {
        if (GetAmount(name) > 0)
            GetItem(name).Amount--;
    }

    /// <summary>
    /// Callers check AvailableWithJuice first; the clamp to zero keeps the balance non-negative
    /// regardless.
    /// </summary>
    void UseJuice(PowerUp name) {
        var price = GetPrice(name);

        Juice -= price;
        juiceSpend += price;
        
        if (Juice < 0)
            Juice = 0;

        if (OnJuiceUsed != null)
            OnJuiceUsed(price);
        
        if (OnJuiceChanged != null)
            OnJuiceChanged(Juice);
    }

    /// <summary>
    /// Writes one JSON object keyed by power-up name, whose values are nested JSON strings holding
    /// Amount and Unlocked. Locked items are stored with amount 0, so temporary stock is not
    /// persisted. Unlocked is written as bool text, which Load compares against "True".
    /// </summary>
    void Save() {
        var allPreferences = new Dictionary<string, string>();

        foreach (var item in _data) {
            var amount = item.Unlocked ? "" + item.Amount : "" + 0;

            var preference = new Dictionary<string, string> {
                {"Amount", amount},
                {"Unlocked", "" + item.Unlocked}
            };

            allPreferences.Add(item.Name.ToString(), MiniJSON.jsonEncode(preference));
        }

        PlayerPrefsExt.SetString("PowerUps", MiniJSON.jsonEncode(allPreferences));

        // Juice is written only when its key already exists; SetupPrefs or GameSettingsLoaded
        // create that key.
        if (PlayerPrefsExt.HasKey("Juice"))
            PlayerPrefsExt.SetInt("Juice", Juice);

        PlayerPrefsExt.Save();
    }

    /// <summary>
    /// A later duplicate destroys itself and tells the surviving instance to drop temporary stock.
    /// The first instance runs setup in an order that matters: SetupPrefs iterates _data, and Load
    /// expects every item's key in the stored JSON.
    /// </summary>
    void Awake() {
        if (_instance) {
            Destroy(gameObject);
            Instance.ClearAmountOfTemporary();
        } else {
            DontDestroyOnLoad(gameObject);
            _instance = this;

            SetupData();
            SetupPrefs();
            Load();
            GameSettingsLoaded();
        }
    }

    /// <summary>
    /// Unlike SaveTemporary(false), this does not write to preferences.
    /// </summary>
    void ClearAmountOfTemporary() {
        foreach (var item in _data.Where(item => item.Temporary)) {
            item.Temporary = false;
            item.Amount = 0;
        }
    }

    void OnApplicationPause(bool pause) {
        if(pause)
            Save();
    }

    /// <summary>
    /// When offline with no stored balance, the starting juice is written here; otherwise
    /// GameSettingsLoaded writes it once settings arrive. On first run, every item is stored locked
    /// with zero stock, except RestoreFood, which is unlocked.
    /// </summary>
    void SetupPrefs() {
        if (_data != null) {
            if (!PlayerPrefsExt.HasKey("Juice"))
                if (!DeviceUtils.IsNetworkReachable)
                    PlayerPrefsExt.SetInt("Juice", GameSettings.Data.juiceOnStart);
        }

        if (!PlayerPrefsExt.HasKey("PowerUps")) {
            var start = new Dictionary<string, string>();

            foreach (var item in _data) {
                var amount = 0;
                var available = false;

                if(item.Name == PowerUp.RestoreFood) {
                    available = true;

                    // The SaveMeFreeGiven flag is saved immediately, so neither this path nor
                    // GameSettingsLoaded grants the free amount again.
                    if(GameSettings.Instance != null && GameSettings.Instance.loaded && !PlayerPrefsExt.HasKey("SaveMeFreeGiven")) {
                        PlayerPrefsExt.SetInt("SaveMeFreeGiven", 1);
                        PlayerPrefsExt.Save();
                        amount = GameSettings.Data.saveMeFree;
                    }
                }

                var preference = new Dictionary<string, string> {
                    {"Amount", "" + amount},
                    {"Unlocked", "" + available}
                };

                start.Add(item.Name.ToString(), MiniJSON.jsonEncode(preference));
            }

            PlayerPrefsExt.SetString("PowerUps", MiniJSON.jsonEncode(start));
        }

        PlayerPrefsExt.Save();
    }

    /// <summary>
    /// Every item's name must be a key in the stored JSON, or the dictionary lookup throws. Setting
    /// isStart stops the Juice getter from reloading.
    /// </summary>
    void Load() {
        Juice = PlayerPrefsExt.GetInt("Juice");
        var all = PlayerPrefsExt.GetString("PowerUps").hashtableFromJson().HashtableToDictionary<string, string>();

        foreach (var item in _data) {
            var preference = all[item.Name.ToString()].hashtableFromJson().HashtableToDictionary<string, string>();

            item.Amount = int.Parse(preference["Amount"]);
            item.Unlocked = preference["Unlocked"] == "" + true;
        }

        isStart = true;
    }

    void SetupData() {
        _data = new List<InventoryItem> {
            new InventoryItem {Name = PowerUp.ElectricShield, Price = 150},
            new InventoryItem {Name = PowerUp.Freeze, Price = 150},
            new InventoryItem {Name = PowerUp.GodFinger, Price = 150},
            new InventoryItem {Name = PowerUp.Katana, Price = 125},
            new InventoryItem {Name = PowerUp.Napalm, Price = 250},
            new InventoryItem {Name = PowerUp.Shield, Price = 75},
            new InventoryItem {Name = PowerUp.SlowShield, Price = 100},
            new InventoryItem {Name = PowerUp.Spray, Price = 150},
            new InventoryItem {Name = PowerUp.Frog1, Price = 40},
            new InventoryItem {Name = PowerUp.Frog2, Price = 125},
            new InventoryItem {Name = PowerUp.Frog3, Price = 250},
            new InventoryItem {Name = PowerUp.RestoreFood, Price = 1000},
            new InventoryItem {Name = PowerUp.RadarShield, Price = 85},
            new InventoryItem {Name = PowerUp.ThunderFinger, Price = 150},
            new InventoryItem {Name = PowerUp.Mine, Price = 30}
        };
    }

    /// <summary>
    /// For a finished ad, a player already at maximum lives gets juice and anyone else gets one
    /// life; the broadcast flag tells listeners which reward was given. Ads that did not finish
    /// give nothing.
    /// </summary>
    void RewardableAdViewed(ShowResult result, string zoneId) {
        if (result == ShowResult.Finished) {
            if (LivesController.Instance.LivesCount == GameSettings.Instance.maxLivesCount) {
                AddJuice(GameSettings.Data.adRewardJuice);
                Messenger.Broadcast<bool>("OnRewardableAdViewedWithJuice", true);
            } else {
                LivesController.Instance.AddLives(1);
                Messenger.Broadcast<bool>("OnRewardableAdViewedWithJuice", false);
            }
        }
    }

    /// <summary>
    /// Only the "onlyJuice" parameter is rewarded; any other parameter is ignored.
    /// </summary>
    void RewardableAdViewedWithParameter(ShowResult result, string zoneId, string parameter) {
        if (result == ShowResult.Finished) {
            if (parameter == "onlyJuice") {
                AddJuice(GameSettings.Data.adRewardJuice);
                Messenger.Broadcast<string>("OnRewardableAdViewedWithParam", parameter);
            }
        }
    }

    /// <summary>
    /// Called from Awake and again through OnGameSettingsLoaded, so it works whichever happens
    /// first; the loaded flag limits it to one effective pass.
    /// </summary>
    void GameSettingsLoaded() {
        if (!loaded && GameSettings.Instance != null && GameSettings.Instance.loaded) {
            if (_data != null) {
                if (!PlayerPrefsExt.HasKey("SaveMeFreeGiven") && GetItem(PowerUp.RestoreFood).Amount == 0) {
                    PlayerPrefsExt.SetInt("SaveMeFreeGiven", 1);
                    PlayerPrefsExt.Save();
                    GetItem(PowerUp.RestoreFood).Amount = GameSettings.Data.saveMeFree;
                }

                if (!PlayerPrefsExt.HasKey("Juice")) {
                    var value = GameSettings.Data.juiceOnStart;
                    PlayerPrefsExt.SetInt("Juice", value);
                    PlayerPrefsExt.Save();
                    Juice = value;
                }
            }

            loaded = true;
        }
    }

    void OnSyncPrefs() {
        Save();
    }

    /// <summary>
    /// Replaces the in-memory values with the stored ones and announces the new balance; listeners
    /// for stock changes are not notified.
    /// </summary>
    void OnOverrideLocal() {
        Load();

        if (OnJuiceChanged != null)
            OnJuiceChanged(Juice);
    }

    /// <summary>
    /// Each listener added here is removed in OnDisable with the same key and signature.
    /// </summary>
    void OnEnable() {
        Messenger.AddListener<ShowResult, string>("OnRewardableAdViewed", RewardableAdViewed);
        Messenger.AddListener<ShowResult, string, string>("OnRewardableAdViewedWithParameter", RewardableAdViewedWithParameter);

        Messenger.AddListener("SyncPrefs", OnSyncPrefs);
        Messenger.AddListener("OverrideLocal", OnOverrideLocal);

        GameSettings.OnGameSettingsLoaded += GameSettingsLoaded;
    }

    void OnDisable() {
        Messenger.RemoveListener<ShowResult, string>("OnRewardableAdViewed", RewardableAdViewed);
        Messenger.RemoveListener<ShowResult, string, string>("OnRewardableAdViewedWithParameter", RewardableAdViewedWithParameter);

        Messenger.RemoveListener("SyncPrefs", OnSyncPrefs);
        Messenger.RemoveListener("OverrideLocal", OnOverrideLocal);

        GameSettings.OnGameSettingsLoaded -= GameSettingsLoaded;
    }
}
