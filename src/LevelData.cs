/*
 * Holds a whole level, converting it to and from a JSON-style Hashtable and passing each nested
 * part to its own data class. The parts are objectives, events, covers, water, loot, environment
 * and tutorials. Lists that start empty stay empty when their key is missing. events, leaderboard,
 * loot and environment stay null in that case.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LevelData : JsonInterface {
	public int id;
	public static int BrokenLevelId = -1;
	public List<int> leaderboard;
	public List<ObjectiveData> objectives = new List<ObjectiveData>();
	public List<EventData> events;
	public List<CoverData> covers = new List<CoverData>();
	public List<WaterData> water = new List<WaterData>();
	public LootData loot;
	public EnvironmentData environment;
	public string foodType = "Burger",
		backgroundType = "Ground";
	public List<TutorialData> tutorials = new List<TutorialData>();

	public override void FromJson(Hashtable json) {
		if (json.Contains("id"))
			id = (int)json["id"];

		// This is set before the remaining fields are read, so if a later step throws,
		// BrokenLevelId already holds this level's id. Without an id key, it takes the id the
		// object already had.
		BrokenLevelId = id;

		if (json.Contains("leaderboard"))
			leaderboard = ((ArrayList)json["leaderboard"]).asList<int>();

		if (json.Contains("food_type"))
			foodType = (string)json["food_type"];

		if (json.Contains("background_type"))
			backgroundType = (string)json["background_type"];

		if (json.Contains("objectives"))
			objectives = ((ArrayList)json["objectives"]).toList<ObjectiveData>();

		if (json.Contains("covers"))
			covers = ((ArrayList)json["covers"]).toList<CoverData>();

		if (json.Contains("water"))
			water = ((ArrayList)json["water"]).toList<WaterData>();

		if (json.Contains("loot"))
			loot = ((Hashtable)json["loot"]).toObject<LootData>();

		if(json.Contains("environment"))
			environment = ((Hashtable)json["environment"]).toObject<EnvironmentData>();

		if (json.Contains("tutorials"))
			tutorials = ((ArrayList)json["tutorials"]).toList<TutorialData>();

		if (json.Contains("events")) 
			events = ((ArrayList)json["events"]).toList<EventData>();
		
	}

	/// <summary>
	/// objectives and events are always written, with events written even when null. The other
	/// parts are written only when they are non-empty or non-null.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["id"] = id;
		json["food_type"] = foodType;
		json["background_type"] = backgroundType;
		json["objectives"] = objectives;
		json["events"] = events;
		
		// leaderboard may be null, so it is checked before Count is read.
		if(leaderboard != null && leaderboard.Count > 0)
			json["leaderboard"] = leaderboard;

		if(covers.Count > 0)
			json["covers"] = covers;
		
		if(water.Count > 0)
			json["water"] = water;

		if(loot != null)
			json["loot"] = loot;

		if(environment != null)
			json["environment"] = environment;

		if(tutorials.Count > 0)
			json["tutorials"] = tutorials;
	}
}
