/*
 * Reads one level's ID, the level before it and its map position from a parsed JSON table, setting
 * each field only when its key is present.
 */
using UnityEngine;
using System.Collections;
using System;


[Serializable]
public class LevelConfig : JsonInterface
{
	public int levelID;
	public int previousLevel;
	
	public float position_x;
	public float position_y;

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("LevelId"))
		{
			levelID = (int)json["LevelId"];
		}
		
		if (json.Contains("PreviousLevel"))
		{
			previousLevel = (int)json["PreviousLevel"];
		}
		
		if (json.Contains("Position_X"))
		{
			// Positions are read with GetFloat, unlike the integer fields, which use casts.
			position_x = json.GetFloat("Position_X");
		}
		
		if (json.Contains("Position_Y"))
		{
			position_y = json.GetFloat("Position_Y");
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
	}
}
