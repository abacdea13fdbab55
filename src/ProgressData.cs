/*
 * Holds player progress and moves it between PlayerPrefs and a hashtable form used for server
 * sync. GetData reads PlayerPrefs, SetData writes and saves them, and FromJson/ToJsonObject map
 * the same fields to and from json. Stars and scores are kept as JSON strings. LastCompletedLevel
 * parses the stars string and drives the comparisons the sync code relies on. Tutorial hint flags
 * are keyed by each PowerUp enum name plus "HintUsed", and the sync time is kept as a string of
 * Unix seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProgressData : JsonInterface {
	/// <summary>
	/// These keys contain spaces and are shared by the PlayerPrefs and json forms.
	/// </summary>
	private const string _starsKey = "Stars for levels";
	private const string _scoresKey = "Score for levels";

	public string powerUps;
	private int _juice;
	public string stars;
	public string scores;
	public int firstPlay;
	public int neverAskAgainRateUs;
	/// <summary>
	/// Keys are a PowerUp name followed by "HintUsed"; values are the stored ints.
	/// </summary>
	public Dictionary<string, int> tutorialHints = new Dictionary<string, int>();
	public int friendlyBugTapTutorial;
	public int diggerTapTutorial;
	public int iceTapTutorial;
	public int woodenTapTutorial;
	public int woodenTutorialLastLevel;
	public int iceTutorialLastLevel;
	public int diggerTutorialLastLevel;
	public int availableSaveMeFree;
	public string syncTime;

	public int juice
	{
		set
		{
			// The backing field holds the packed form; reads go through Utils.Unpack, so callers
			// only see the unpacked value.
			_juice = Utils.Pack(value);
		}
		get
		{
			return Utils.Unpack(_juice);
		}
	}

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("PowerUps"))
		{
			powerUps = (string)json["PowerUps"];
		}
		if (json.Contains("Juice"))
		{
			// Assigned through the property so the value is packed on the way in.
			juice = (int)json["Juice"];
		}
		if (json.Contains(_starsKey))
		{
			stars = (string)json[_starsKey];
		}
		if (json.Contains(_scoresKey))
		{
			scores = (string)json[_scoresKey];
		}
		if (json.Contains("FirstPlay"))
		{
			firstPlay = (int)json["FirstPlay"];
		}
		if (json.Contains("NeverAskAgainRateUs"))
		{
			neverAskAgainRateUs = (int)json["NeverAskAgainRateUs"];
		}
		// Only PowerUp-derived hint keys are read; other keys in json are ignored.
		foreach (object value in Enum.GetValues(typeof(PowerUp)))
		{
			string key = value.ToString() + "HintUsed";
			if (json.Contains(key))
			{
				tutorialHints[key] = (int)json[key];
			}
		}
		if (json.Contains("friendly_bug_tap_tutorial"))
		{
			friendlyBugTapTutorial = (int)json["friendly_bug_tap_tutorial"];
		}
		if (json.Contains("DiggerTapTutorial"))
		{
			diggerTapTutorial = (int)json["DiggerTapTutorial"];
		}
		if (json.Contains("IceTapTutorial"))
		{
			iceTapTutorial = (int)json["IceTapTutorial"];
		}
		if (json.Contains("WoodenTapTutorial"))
		{
			woodenTapTutorial = (int)json["WoodenTapTutorial"];
		}
		if (json.Contains("WoodenTutorialLastLevel"))
		{
			woodenTutorialLastLevel = (int)json["WoodenTutorialLastLevel"];
		}
		if (json.Contains("IceTutorialLastLevel"))
		{
			iceTutorialLastLevel = (int)json["IceTutorialLastLevel"];
		}
		if (json.Contains("DiggerTutorialLastLevel"))
		{
			diggerTutorialLastLevel = (int)json["DiggerTutorialLastLevel"];
		}
		if (json.Contains("AvailableSaveMeFree"))
		{
			availableSaveMeFree = (int)json["AvailableSaveMeFree"];
		}
		if (json.Contains("SyncTime"))
		{
			syncTime = (string)json["SyncTime"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["PowerUps"] = powerUps;
		json["Juice"] = juice;
		json[_starsKey] = stars;
		json[_scoresKey] = scores;
		// Written for the server but never read back by FromJson. The value is the last completed
		// level plus one, clamped to 0..LevelsAmount+1. For example, stars up to level 5 give 6,
		// and with LevelsAmount 5 the clamp still allows 6.
		json["Current Level"] = Mathf.Clamp(LastCompletedLevel + 1, 0, LevelsSettings.Instance.LevelsAmount + 1);
		json["FirstPlay"] = firstPlay;
		json["NeverAskAgainRateUs"] = neverAskAgainRateUs;
		foreach (string key in tutorialHints.Keys)
		{
			json[key] = tutorialHints[key];
		}
		json["friendly_bug_tap_tutorial"] = friendlyBugTapTutorial;
		json["DiggerTapTutorial"] = diggerTapTutorial;
		json["IceTapTutorial"] = iceTapTutorial;
		json["WoodenTapTutorial"] = woodenTapTutorial;
		json["WoodenTutorialLastLevel"] = woodenTutorialLastLevel;
		json["IceTutorialLastLevel"] = iceTutorialLastLevel;
		json["DiggerTutorialLastLevel"] = diggerTutorialLastLevel;
		json["AvailableSaveMeFree"] = availableSaveMeFree;
		json["SyncTime"] = syncTime;
	}

	public void GetData()
	{
		Messenger.Broadcast("SyncPrefs");
		// PlayerPrefs returns 0 or an empty string for missing keys, so absent values read as
		// those defaults.
		powerUps = PlayerPrefs.GetString("PowerUps");
		juice = PlayerPrefs.GetInt("Juice");
		stars = PlayerPrefs.GetString(_starsKey);
		scores = PlayerPrefs.GetString(_scoresKey);
		firstPlay = PlayerPrefs.GetInt("FirstPlay");
		neverAskAgainRateUs = PlayerPrefs.GetInt("NeverAskAgainRateUs");
		// Every PowerUp key is set here, even if it is absent (as 0), so a later SetData or
		// ToJsonObject writes the full set.
		foreach (object value in Enum.GetValues(typeof(PowerUp)))
		{
			string key = value.ToString() + "HintUsed";
			tutorialHints[key] = PlayerPrefs.GetInt(key);
		}
		friendlyBugTapTutorial = PlayerPrefs.GetInt("friendly_bug_tap_tutorial");
		diggerTapTutorial = PlayerPrefs.GetInt("DiggerTapTutorial");
		iceTapTutorial = PlayerPrefs.GetInt("IceTapTutorial");
		woodenTapTutorial = PlayerPrefs.GetInt("WoodenTapTutorial");
		woodenTutorialLastLevel = PlayerPrefs.GetInt("WoodenTutorialLastLevel");
		iceTutorialLastLevel = PlayerPrefs.GetInt("IceTutorialLastLevel");
		diggerTutorialLastLevel = PlayerPrefs.GetInt("DiggerTutorialLastLevel");
		availableSaveMeFree = PlayerPrefs.GetInt("AvailableSaveMeFree");
		syncTime = PlayerPrefs.GetString("SyncTime");
	}

	public void SetData()
	{
		PlayerPrefs.SetString("PowerUps", powerUps);
		PlayerPrefs.SetInt("Juice", juice);
		PlayerPrefs.SetString(_starsKey, stars);
		PlayerPrefs.SetString(_scoresKey, scores);
		PlayerPrefs.SetInt("FirstPlay", firstPlay);
		PlayerPrefs.SetInt("NeverAskAgainRateUs", neverAskAgainRateUs);
		foreach (string key in tutorialHints.Keys)
		{
			PlayerPrefs.SetInt(key, tutorialHints[key]);
		}
		PlayerPrefs.SetInt("friendly_bug_tap_tutorial", friendlyBugTapTutorial);
		PlayerPrefs.SetInt("DiggerTapTutorial", diggerTapTutorial);
		PlayerPrefs.SetInt("IceTapTutorial", iceTapTutorial);
		PlayerPrefs.SetInt("WoodenTapTutorial", woodenTapTutorial);
		PlayerPrefs.SetInt("WoodenTutorialLastLevel", woodenTutorialLastLevel);
		PlayerPrefs.SetInt("IceTutorialLastLevel", iceTutorialLastLevel);
		PlayerPrefs.SetInt("DiggerTutorialLastLevel", diggerTutorialLastLevel);
		PlayerPrefs.SetInt("AvailableSaveMeFree", availableSaveMeFree);
		// Stores the current UTC time instead of the syncTime field, so each save stamps a fresh
		// time.
		PlayerPrefs.SetString("SyncTime", ConvertToUnixTimestamp(DateTime.UtcNow).ToString());
		PlayerPrefs.Save();
		// The broadcast goes out only after PlayerPrefs.Save has flushed the values.
		Messenger.Broadcast("OverrideLocal");
	}

	public bool OverrideRemoteCondition(ProgressData data)
	{
		// Ties go to local: equal levels return true, so local data is uploaded.
		return LastCompletedLevel >= data.LastCompletedLevel;
	}

	public bool OverrideLocalCondition()
	{
		// Local data may be replaced by the server copy only when no level is completed and no
		// PurchaseCompleted key exists.
		return LastCompletedLevel == 0 && !PlayerPrefsExt.HasKey("PurchaseCompleted");
	}

	public void UpdateTime()
	{
		syncTime = ConvertToUnixTimestamp(DateTime.UtcNow).ToString();
	}

	public DateTime SyncTime
	{
		get
		{
			// Null or empty gives default(DateTime); a non-numeric string makes Double.Parse
			// throw.
			if (syncTime != null && syncTime != "")
			{
				// The Unspecified-kind result is treated as UTC by ToLocalTime and shifted to
				// local time.
				return ConvertFromUnixTimestamp(Double.Parse(syncTime)).ToLocalTime();
			}
			return new DateTime();
		}
	}

	public int LastCompletedLevel
	{
		get
		{
			return GetLastCompletedLevel(stars);
		}
	}

	private int GetLastCompletedLevel(string stringData)
	{
		Dictionary<string, string> dictionary = null;
		if (string.IsNullOrEmpty(stringData))
		{
			dictionary = new Dictionary<string, string>();
		}
		else
		{
			// The parsed hashtable is turned into a string-to-string dictionary for the scan
			// below.
			dictionary = MiniJsonExtensions.hashtableFromJson(stringData).HashtableToDictionary<string, string>();
		}
		int lastLevel = 0;
		foreach (KeyValuePair<string, string> item in dictionary)
		{
			// Finds the highest level key with a positive star count, whatever the gaps. For
			// example, {"1":"3","2":"0","5":"1"} gives 5, and level 2 is skipped for having 0
			// stars. A non-integer key or value makes int.Parse throw.
			if (int.Parse(item.Value) > 0 && int.Parse(item.Key) > lastLevel)
			{
				lastLevel = int.Parse(item.Key);
			}
		}
		return lastLevel;
	}

	private DateTime ConvertFromUnixTimestamp(double timestamp)
	{
		// Adds the seconds to the Unix epoch.
		return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(timestamp);
	}

	private double ConvertToUnixTimestamp(DateTime date)
	{
		DateTime d = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		TimeSpan timeSpan = date.ToUniversalTime() - d;
		// Floor drops fractional seconds, so 12.7 becomes 12.
		return System.Math.Floor(timeSpan.TotalSeconds);
	}
}
