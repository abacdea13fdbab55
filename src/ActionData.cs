/*
 * Holds the settings of one spawn action and converts them to and from a JSON-style Hashtable.
 * FromJson overwrites only the fields whose keys are present, so an absent key leaves that field
 * at its default. ToJsonObject writes most fields back only when they differ from that default, so
 * sparse input stays sparse after a round trip. Zones are built through ZoneData, and the list of
 * paths is held as IntListWrapper objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ActionData : JsonInterface {
	public string id = string.Empty;
	public string name;
	/// <summary>
	/// -1 marks an unset limit, and ToJsonObject leaves limit out while it is -1. maxSpawners
	/// starts at 0 and is written only when it is above 0.
	/// </summary>
	public int limit = -1, maxSpawners;
	public float spawnDelay = -1, startDelay = -1;
	public bool faceFood;
	public int speed = -1;
	public List<ZoneData> zones = new List<ZoneData>();
	public bool absolute = true;
	public string type = string.Empty;
	public List<string> bugs;
	public List<int> bugsProbability;
	public List<int> skip;
	public List<int> path;
	public List<int> friendlyFinish;
	public int partsNumber = -1,
	distanceBetweenParts = -1;
	public int hp = -1;

	/// <summary>
	/// Wraps one path's int list so that a list of lists can be kept in a serializable field.
	/// </summary>
	[Serializable]
	public class IntListWrapper {
		public List<int> list = new List<int>();
	}

	public List<IntListWrapper> paths;

	public override void FromJson(Hashtable json) {
		if (json.Contains("name"))
			name = (string)json["name"];

		if (json.Contains("id"))
			id = (string)json["id"];

		// Scalar casts unbox directly, so each value must already be a boxed value of exactly that
		// type; a boxed long or double here throws InvalidCastException.
		if (json.Contains("limit"))
			limit = (int)json["limit"];

		if (json.Contains("spawn_delay"))
			spawnDelay = json.GetFloat("spawn_delay");

		if (json.Contains("start_delay"))
			startDelay = json.GetFloat("start_delay");

		if (json.Contains("face_food"))
			faceFood = (bool)json["face_food"];

		if (json.Contains("speed"))
			speed = (int)json["speed"];

		if (json.Contains("max_spawners"))
			maxSpawners = (int)json["max_spawners"];

		if (json.Contains("type"))
			type = (string)json["type"];

		if (json.Contains("zones"))
			zones = ((ArrayList)json["zones"]).toList<ZoneData>();

		if (json.Contains("bugs"))
			bugs = ((ArrayList)json["bugs"]).asList<string>();
		
		if (json.Contains("bugs_probability"))
			bugsProbability = ((ArrayList)json["bugs_probability"]).asList<int>();

		if (json.Contains("skip"))
			skip = ((ArrayList)json["skip"]).asList<int>();

		if (json.Contains("path"))
			path = ((ArrayList)json["path"]).asList<int>();
		
		if (json.Contains("friendly_finish"))
			friendlyFinish = ((ArrayList)json["friendly_finish"]).asList<int>();

		// absolute accepts either a bool or its text form. bool.Parse takes "true" or "false" in
		// any letter case and throws FormatException on other text. Without the key, absolute
		// stays true.
		if (json.Contains("absolute")) {
			if (json["absolute"].GetType().Name == "String")
				absolute = bool.Parse((string)json["absolute"]);
			else absolute = (bool)json["absolute"];
		}

		// Each inner ArrayList becomes one IntListWrapper, kept in order. For [[1,2],[3]], paths
		// holds two wrappers with lists {1,2} and {3}. A present key replaces any earlier paths.
		if (json.Contains("paths")) {
			paths = new List<IntListWrapper>();
			List<ArrayList> pathLists = ((ArrayList)json["paths"]).asList<ArrayList>();

			for (int i = 0; i < pathLists.Count; i++) {
				IntListWrapper wrapper = new IntListWrapper();
				for (int u = 0; u < pathLists[i].Count; u++) {
					wrapper.list.Add((int)pathLists[i][u]);
				}
				paths.Add(wrapper);
			}
		}

		if (json.Contains("parts_number"))
			partsNumber = (int)json["parts_number"];

		if (json.Contains("distance_between_parts"))
			distanceBetweenParts = (int)json["distance_between_parts"];
		
		if (json.Contains("hp"))
			hp = (int)json["hp"];
	}

	/// <summary>
	/// Only name and absolute are always written; other fields are written only when set. For
	/// example, limit 0 is written but limit -1 is not. Lists go in as the List objects themselves.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["name"] = name;

		if (id != string.Empty)
			json["id"] = id;

		if (limit > -1)
			json["limit"] = limit;

		if (spawnDelay > -1)
			json["spawn_delay"] = spawnDelay;

		if (startDelay > -1)
			json["start_delay"] = startDelay;

		if (faceFood)
			json["face_food"] = faceFood;

		if (speed > -1)
			json["speed"] = speed;

		if (maxSpawners > 0)
			json["max_spawners"] = maxSpawners;

		if (type != string.Empty)
			json["type"] = type;

		if (zones.Count > 0)
			json["zones"] = zones;

		if (bugs != null)
			json["bugs"] = bugs;
		
		if (bugsProbability != null)
			json["bugs_probability"] = bugsProbability;

		if (skip != null)
			json["skip"] = skip;

		if (path != null)
			json["path"] = path;
		
		if (friendlyFinish != null)
			json["friendly_finish"] = friendlyFinish;

		json["absolute"] = absolute;

		if (partsNumber > -1)
			json["parts_number"] = partsNumber;

		if (distanceBetweenParts > -1)
			json["distance_between_parts"] = distanceBetweenParts;
		
		if (hp > -1)
			json["hp"] = hp;

		if (paths != null)
			json["paths"] = paths;
	}
}
