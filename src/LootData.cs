/*
 * Holds a loot amount, with probabilities and limits per type, and converts them to and from a
 * JSON-style Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LootData : JsonInterface {
	public int amount;
	public List<LootTypeData> types = new List<LootTypeData>();
	public List<LootLimitData> limits = new List<LootLimitData>();

	public override void FromJson(Hashtable json) {
		if (json.Contains("amount"))
			amount = (int)json["amount"];

		if (json.Contains("types"))
			types = ((ArrayList)json["types"]).toList<LootTypeData>();

		if (json.Contains("limits"))
			limits = ((ArrayList)json["limits"]).toList<LootLimitData>();
	}

	/// <summary>
	/// amount is always written; types and limits are written only when non-empty. Both lists start
	/// empty, so reading without those keys leaves them empty rather than null.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["amount"] = amount;

		if(types.Count > 0)
			json["types"] = types;

		if(limits.Count > 0)
			json["limits"] = limits;
	}
}
