/*
 * Holds the tuning values of one bug type and converts them to and from a JSON-style Hashtable.
 * Every numeric field starts at -1, and FromJson replaces only the fields whose keys are present.
 * ToJsonObject writes all of them back, so an unset value appears as -1 in the output.
 */
using System;
using System.Collections;

[Serializable]
public class BugData : JsonInterface {
	public string bugName;
	public int hp = -1;
	public float speed = -1, rotationSpeed = -1,
		minGroundTime = -1, maxGroundTime = -1,
		circularSpeed = -1, approximationSpeed = -1,
		minFlightTime = -1, maxFlightTime = -1,
		tapDuration = -1;
	public float minUndergroundTime = -1, 
		maxUndergroundTime = -1;

	public int partsNumber = -1, 
		distance = -1;

	public override void FromJson(Hashtable json) {
		if (json.Contains("bug_name"))
			bugName = (string)json["bug_name"];

		// Numbers here are read through GetInt32 and GetFloat rather than through direct unboxing
		// casts, while bug_name is cast straight to string.
		if (json.Contains("hp"))
			hp = json.GetInt32("hp");

		if (json.Contains("parts_number"))
			partsNumber = json.GetInt32("parts_number");

		if (json.Contains("distance"))
			distance = json.GetInt32("distance");

		if (json.Contains("speed"))
			speed = json.GetFloat("speed");

		if (json.Contains("rotation_speed"))
			rotationSpeed = json.GetFloat("rotation_speed");

		if (json.Contains("min_ground_time"))
			minGroundTime = json.GetFloat("min_ground_time");

		if (json.Contains("max_ground_time"))
			maxGroundTime = json.GetFloat("max_ground_time");

		if (json.Contains("min_underground_time"))
			minUndergroundTime = json.GetFloat("min_underground_time");

		if (json.Contains("max_underground_time"))
			maxUndergroundTime = json.GetFloat("max_underground_time");

		if (json.Contains("circular_speed"))
			circularSpeed = json.GetFloat("circular_speed");

		if (json.Contains("approximation_speed"))
			approximationSpeed = json.GetFloat("approximation_speed");

		if (json.Contains("min_flight_time"))
			minFlightTime = json.GetFloat("min_flight_time");

		if (json.Contains("max_flight_time"))
			maxFlightTime = json.GetFloat("max_flight_time");

		if (json.Contains("tap_duration"))
			tapDuration = json.GetFloat("tap_duration");
	}

	/// <summary>
	/// No field is filtered here: hp -1 is written as -1, and a null bugName is written as a null
	/// entry.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["bug_name"] = bugName;

		json["hp"] = hp;

		json["parts_number"] = partsNumber;

		json["distance"] = distance;

		json["speed"] = speed;

		json["rotation_speed"] = rotationSpeed;

		json["min_ground_time"] = minGroundTime;

		json["max_ground_time"] = maxGroundTime;

		json["min_underground_time"] = minUndergroundTime;

		json["max_underground_time"] = maxUndergroundTime;

		json["circular_speed"] = circularSpeed;

		json["approximation_speed"] = approximationSpeed;

		json["min_flight_time"] = minFlightTime;

		json["max_flight_time"] = maxFlightTime;

		json["tap_duration"] = tapDuration;
	}
}
