/*
 * Describes a spawn zone either by a named side or by a point, and converts it to and from a
 * JSON-style Hashtable.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class ZoneData : JsonInterface {
	public Vector2 position;
	public bool absolute;
	public string side = string.Empty;

	public override void FromJson(Hashtable json) {
		if (json.Contains("side")) {
			side = (string)json["side"];
		}

		// Coordinates and absolute are read only when no side is given. A zone with a side gets
		// position (-1, -1) and ignores any x, y or absolute keys.
		if (side == string.Empty) {
			float x = 0, y = 0;
			if (json.Contains("x"))
				x = json.GetFloat("x");
			
			if (json.Contains("y"))
				y = json.GetFloat("y");

			if (json.Contains("absolute")) {
				if (json["absolute"].GetType().Name == "String") 
					absolute = bool.Parse((string)json["absolute"]);
				else absolute = (bool)json["absolute"];
			}

			position = new Vector2(x, y);
		} else position = new Vector2(-1, -1);
	}

	/// <summary>
	/// x and y are written only for point zones, while absolute is written whenever it is true.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {

		if (side != string.Empty)
			json["side"] = side;
		else {
			json["x"] = position.x;
			json["y"] = position.y;
		}

		if(absolute)
			json["absolute"] = absolute;
	}
}
