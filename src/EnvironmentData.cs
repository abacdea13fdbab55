/*
 * Holds the environment spawn settings of a level and converts them to and from a JSON-style
 * Hashtable. Absent keys leave the -1 defaults in place.
 */
using System;
using System.Collections;

[Serializable]
public class EnvironmentData : JsonInterface {
	public string type;
	public int maxTaps = -1, limit = -1;
	public float minSpawnDelay = -1, 
		maxSpawnDelay = -1;

	public override void FromJson(Hashtable json) {
		if (json.Contains("type"))
			type = (string)json["type"];

		if (json.Contains("max_taps"))
			maxTaps = (int)json["max_taps"];

		if (json.Contains("limit"))		
			limit = (int)json["limit"];

		if (json.Contains("min_spawn_delay"))
			minSpawnDelay = json.GetFloat("min_spawn_delay");

		if (json.Contains("max_spawn_delay"))
			maxSpawnDelay = json.GetFloat("max_spawn_delay");
	}

	/// <summary>
	/// All five fields are always written, including values of -1 and a null type.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["type"] = type;
		json["max_taps"] = maxTaps;
		json["min_spawn_delay"] = minSpawnDelay;
		json["max_spawn_delay"] = maxSpawnDelay;
		json["limit"] = limit;
	}
}
