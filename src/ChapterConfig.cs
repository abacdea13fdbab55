/*
 * Holds one chapter's settings read from a parsed JSON table: its ID, level range, music theme and
 * its LevelConfig list. Each key is applied only when present, so a missing key keeps the field's
 * current value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


[Serializable]
public class ChapterConfig : JsonInterface
{
	public int chapterID;
	public int firstLevel;
	public int lastLevel;
	public int musicTheme;
	public List<LevelConfig> levels = new List<LevelConfig>();

	public override void FromJson(Hashtable json)
	{
		// Each value is unboxed with an (int) cast, so the table must hold boxed ints here; a
		// boxed long or double would throw InvalidCastException.
		if (json.Contains("ChapterID"))
		{
			chapterID = (int)json["ChapterID"];
		}
		
		if (json.Contains("FirstLevel"))
		{
			firstLevel = (int)json["FirstLevel"];
		}

		if (json.Contains("LastLevel"))
		{
			lastLevel = (int)json["LastLevel"];
		}

		if (json.Contains("MusicTheme"))
		{
			musicTheme = (int)json["MusicTheme"];
		}
		
		if (json.Contains("Levels"))
		{
			// Replaces the default empty list with the converted ArrayList.
			levels = ((ArrayList)json["Levels"]).toList<LevelConfig>();
		}
	}


	public override void ToJsonObject(Hashtable json)
	{
	}
}
