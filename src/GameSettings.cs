using System.Collections.Generic;
using ScriptableObjects;
using UnityEngine;

/// <summary>
/// Game settings: the tunable values (Data, from Resources/GameSettings.json), the fixed values
/// below and the player's options kept in prefs. A loading blocker until it has loaded.
/// </summary>
public class GameSettings : MonoBehaviour
{
	public enum Options
	{
		SOUND_MUTE,
		MUSIC_MUTE,
		NOTIFICATIONS,
		LANGUAGE
	}

	public static event Callback OnGameSettingsLoaded;

	private static GameSettings _instance;
	private static GameSettingsData _data;

	public bool loaded;
	public int maxLivesCount = 5;
	public string noAdsSku = "remove_ads";
	public float defaultSoundVolume = 1f;
	public float dailyPopupRefillHours = 24f;

	/// <summary>
	/// Language key to the name shown in the settings; the keys are the languages DesyncPopup
	/// knows.
	/// </summary>
	public Dictionary<string, string> languages = new Dictionary<string, string> {
		{ "en", "English" }, { "de", "Deutsch" }, { "pt", "Português" }, { "es", "Español" }, { "ru", "Русский" }, { "ua", "Українська" }
	};

	/// <summary>
	/// Made on first use when no scene holds one, and kept across scenes.
	/// </summary>
	public static GameSettings Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameObject("GameSettings").AddComponent<GameSettings>();
			return _instance;
		}
	}

	/// <summary>
	/// Read on first use, so values are there before loading ends (Inventory.Awake reads
	/// juiceOnStart).
	/// </summary>
	public static GameSettingsData Data
	{
		get
		{
			if (_data == null)
				_data = Resources.Load<TextAsset>("GameSettings").text.hashtableFromJson().toObject<GameSettingsData>();
			return _data;
		}
	}

	void Awake()
	{
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		// Hooks the chapter star gates to OnGameSettingsLoaded before it fires.
		LevelsSettings.Instance.Instantiate();
	}

	/// <summary>
	/// Loading ends on the first frame, after every Awake and Start of the scene, so the
	/// OnGameSettingsLoaded listeners are all subscribed by then.
	/// </summary>
	void Update()
	{
		if (loaded)
			return;
		loaded = Data != null;
		Localization.language = GetCurrentLanguage();
		Audio.SoundManager.Singleton.Initialize();
		LoadingShader.RemoveBlocker(this);
		if (OnGameSettingsLoaded != null)
			OnGameSettingsLoaded();
	}

	/// <summary>
	/// Notifications are on until switched off; the mute options are off.
	/// </summary>
	public bool GetBoolOption(Options option)
	{
		return PlayerPrefsExt.GetInt(option.ToString(), option == Options.NOTIFICATIONS ? 1 : 0) == 1;
	}

	public void SetBoolOption(Options option, bool value)
	{
		PlayerPrefsExt.SetInt(option.ToString(), value ? 1 : 0);
		PlayerPrefsExt.Save();
		Messenger.Broadcast<Options, object>("OnOptionChanged", option, value);
	}

	public void SetStringOption(Options option, string value)
	{
		PlayerPrefsExt.SetString(option.ToString(), value);
		PlayerPrefsExt.Save();
		Messenger.Broadcast<Options, object>("OnOptionChanged", option, value);
	}

	public string GetCurrentLanguage()
	{
		return PlayerPrefsExt.GetString(Options.LANGUAGE.ToString(), "en");
	}
}
