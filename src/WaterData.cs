/*
 * Holds the position, rotation, scale and type of one water area and converts them to and from a
 * JSON-style Hashtable.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WaterData : JsonInterface {
	public Vector2 position;
	public float angle, scale = 1;
	public string type = string.Empty;

	public override void FromJson(Hashtable json) {
		// position is rebuilt on each read, so missing coordinates become 0.
		float x = 0, y = 0;
		if (json.Contains("x"))
			x = json.GetFloat("x");
		
		if (json.Contains("y"))
			y = json.GetFloat("y");
		
		position = new Vector2(x, y);

		if (json.Contains("scale"))
			scale = json.GetFloat("scale");

		if (json.Contains("angle"))
			angle = json.GetFloat("angle");

		if(json.Contains("type"))
			type = (string)json["type"];
	}

	/// <summary>
	/// Every field is written, including those still at their defaults.
	/// </summary>
	public override void ToJsonObject(Hashtable json) {
		json["x"] = position.x;
		json["y"] = position.y;
		json["scale"] = scale;
		json["angle"] = angle;
		json["type"] = type;
	}
}
