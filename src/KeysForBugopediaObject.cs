/*
 * Loads the JSON text resource "Bugopedia/keys" into a KeysForBugopedia on first access to
 * Instance, then serves its hint, power-up and bug key lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeysForBugopediaObject
{
	private KeysForBugopedia keys;
	private static KeysForBugopediaObject instance;

	public KeysForBugopediaObject()
	{
		TextAsset textAsset = (Resources.Load("Bugopedia/keys", typeof(TextAsset)) as TextAsset);
		// If the resource is absent, textAsset is null and reading text throws.
		keys = MiniJsonExtensions.toObject<KeysForBugopedia>(textAsset.text);
	}

	public static KeysForBugopediaObject Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new KeysForBugopediaObject();
			}
			return instance;
		}
	}

	public List<string> GetHints()
	{
		// The stored list itself is returned, so any caller's edits are seen by all later callers.
		return keys.hints;
	}

	public List<string> GetPowerUps()
	{
		return keys.powerUps;
	}

	public List<string> GetBugs()
	{
		return keys.bugs;
	}
}
