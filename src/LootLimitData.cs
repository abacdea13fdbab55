/*
 * Pairs a loot type name with its limit and converts the pair to and from a JSON-style Hashtable.
 * Missing keys leave null and 0.
 */
using System;
using System.Collections;

[Serializable]
public class LootLimitData : JsonInterface {
	public string type;
	public int limit;

	public override void FromJson(Hashtable json) {
		if (json.Contains("type"))
			type = (string)json["type"];

		if (json.Contains("limit"))
			limit = (int)json["limit"];
	}

	public override void ToJsonObject(Hashtable json) {
		json["type"] = type;
		json["limit"] = limit;
	}
}
