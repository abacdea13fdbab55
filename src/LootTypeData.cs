/*
 * Pairs a loot type name with an integer probability and converts the pair to and from a
 * JSON-style Hashtable.
 */
using System;
using System.Collections;

[Serializable]
public class LootTypeData : JsonInterface {
	public string type;
	public int probability;

	public override void FromJson(Hashtable json) {
		if (json.Contains("type"))
			type = (string)json["type"];

		if (json.Contains("probability"))
			probability = (int)json["probability"];
	}

	public override void ToJsonObject(Hashtable json) {
		// Both fields are always written, even when they are null or 0.
		json["type"] = type;
		json["probability"] = probability;
	}
}
