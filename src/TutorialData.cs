/*
 * Holds the settings of one tutorial step and converts them to and from a JSON-style Hashtable.
 */
using System;
using System.Collections;

[Serializable]
public class TutorialData : JsonInterface {
	public string tutorialType = string.Empty;
	public int amount = -1;
	public string bugId = string.Empty;
	public string type = string.Empty;
	public bool botSlots = false;

	public override void FromJson(Hashtable json) {
		if (json.Contains("tutorial_type"))
			tutorialType = (string)json["tutorial_type"];

		if (json.Contains("amount"))
			amount = (int)json["amount"];

		if (json.Contains("bug_id"))
			bugId = (string)json["bug_id"];

		if (json.Contains("type"))
			type = (string)json["type"];

		if (json.Contains("bot_slots"))
			botSlots = (bool)json["bot_slots"];
	}

	/// <summary>
	/// tutorial_type is always written. The other fields are written only when they differ from
	/// their defaults, so amount -1, an empty bugId or type, and a false botSlots are left out.
	/// They read back as the same defaults.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["tutorial_type"] = tutorialType;
		
		if (amount > -1)
			json["amount"] = amount ;

		if (bugId != string.Empty)
			json["bug_id"] = bugId;

		if (type != string.Empty)
			json["type"] = type;

		if (botSlots == true)
			json["bot_slots"] = botSlots;
	}
}
