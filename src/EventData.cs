/*
 * Holds one level event, with its loot and its list of actions, and converts it to and from a
 * JSON-style Hashtable. Nested LootData and ActionData objects are built from sub-tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EventData : JsonInterface {
	public string name;
	public string nextEvent;
	public int whenLeft = -1;
	public LootData loot;
	public List<ActionData> actions;

	public override void FromJson(Hashtable json) {
		if (json.Contains("name"))
			name = (string)json["name"];

		if (json.Contains("next_event"))
			nextEvent = (string)json["next_event"];

		if (json.Contains("when_left"))
			whenLeft = (int)json["when_left"];

		if (json.Contains("loot"))
			loot = ((Hashtable)json["loot"]).toObject<LootData>();

		if (json.Contains("actions"))
			actions = ((ArrayList)json["actions"]).toList<ActionData>();
	}

	/// <summary>
	/// name, next_event and actions are always written, even when null. when_left is written only
	/// when it is 0 or more, and loot only when it is present.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["name"] = name;
		json["next_event"] = nextEvent;
		json["actions"] = actions;

		if(whenLeft > -1)
			json["when_left"] = whenLeft;

		if (loot != null)
			json["loot"] = loot;
	}
}
