/*
 * Holds one level objective, with an optional amount and duration, and converts it to and from a
 * JSON-style Hashtable.
 */
using System;
using System.Collections;

[Serializable]
public class ObjectiveData : JsonInterface {
	public string objectiveType;
	public int amount = -1, duration = -1;

	public override void FromJson(Hashtable json) {
		// objective_type is read without a Contains check. A Hashtable returns null for a missing
		// key, so objectiveType then becomes null.
		objectiveType = (string)json["objective_type"];

		if (json.Contains("amount"))
			amount = (int)json["amount"];

		if (json.Contains("duration"))
			duration = (int)json["duration"];
	}

	public override void ToJsonObject(Hashtable json) {
		json["objective_type"] = objectiveType;

		if (amount > -1)
			json["amount"] = amount;

		if (duration > -1)
			json["duration"] = duration;
	}
}
