/*
 * Holds the placement and display flags of one cover and converts them to and from a JSON-style
 * Hashtable. Missing coordinates default to 0, and missing scale and alpha default to 1. Where it
 * can, ToJsonObject leaves out values that equal those defaults.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CoverData : JsonInterface {
	public Vector2 position;
	public Vector2 view;
	public float angle, scale = 1, alpha = 1;
	public bool top;
	public string type;
	public string anchor = "middle";
	public bool absolute, absoluteAngle;
	public bool closed;

	public override void FromJson(Hashtable json) {
		// position and view are always rebuilt, so a missing x or y becomes 0 rather than keeping
		// its previous value.
		float x = 0, y = 0;
		if (json.Contains("x"))
			x = json.GetFloat("x");

		if (json.Contains("y"))
			y = json.GetFloat("y");

		position = new Vector2(x, y);

		float viewX = 0, viewY = 0;
		if (json.Contains("view_x"))
			viewX = json.GetFloat("view_x");

		if (json.Contains("view_y"))
			viewY = json.GetFloat("view_y");

		view = new Vector2(viewX, viewY);

		if (json.Contains("scale"))
			scale = json.GetFloat("scale");

		if (json.Contains("angle"))
			angle = json.GetFloat("angle");

		if (json.Contains("alpha"))
			alpha = json.GetFloat("alpha");

		if(json.Contains("top"))
			top = (bool)json["top"];

		if (json.Contains("type"))
			type = (string)json["type"];

		if (json.Contains("anchor"))
			anchor = (string)json["anchor"];

		// Both absolute flags accept either a bool or its text form, which bool.Parse reads.
		if (json.Contains("absolute")) {
			if (json["absolute"].GetType().Name == "String") 
				absolute = bool.Parse((string)json["absolute"]);
			else absolute = (bool)json["absolute"];
		}

		if (json.Contains("absolute_angle")) {
			if (json["absolute_angle"].GetType().Name == "String") 
				absoluteAngle = bool.Parse((string)json["absolute_angle"]);
			else absoluteAngle = (bool)json["absolute_angle"];
		}

		if (json.Contains("closed"))
			closed = (bool)json["closed"];
	}

	public override void ToJsonObject(Hashtable json) {
		json["x"] = position.x;
		json["y"] = position.y;

		if(view.x != 0)
			json["view_x"] = view.x;

		if(view.y != 0)
			json["view_y"] = view.y;

		json["scale"] = scale;
		json["angle"] = angle;
		json["type"] = type;

		if(alpha != 1)
			json["alpha"] = alpha;

		// anchor is written only for absolute covers, so a cover that is not absolute reloads with
		// the default "middle".
		if(absolute)
			json["anchor"] = anchor;

		if(top)
			json["top"] = top;

		if(absolute)
			json["absolute"] = absolute;

		if(absoluteAngle)
			json["absolute_angle"] = absoluteAngle;
				
		if(closed)
			json["closed"] = closed;
	}
}
