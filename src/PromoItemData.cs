/*
 * Holds a promoted food with its start and end stamps, read and written under capitalized keys.
 * Each stamp becomes a DateTime when it is asked for.
 */
using System;
using System.Collections;

[Serializable]
public class PromoItemData : JsonInterface {
	public string foodName = string.Empty;
	public int startDateStamp = -1, endDateStamp = -1;

	public override void FromJson(Hashtable json) {
		if (json.Contains("FoodName"))
			foodName = (string)json["FoodName"];

		if (json.Contains("StartDate"))
			startDateStamp = json.GetInt32("StartDate");

		if (json.Contains("EndDate"))
			endDateStamp = json.GetInt32("EndDate");
	}

	public override void ToJsonObject(Hashtable json) {
		json["FoodName"] = foodName;
		json["StartDate"] = startDateStamp;
		json["EndDate"] = endDateStamp;
	}

	public DateTime StartDate {
		get {
			return GetDate(startDateStamp);
		}
	}

	public DateTime EndDate {
		get {
			return GetDate(endDateStamp);
		}
	}

	/// <summary>
	/// Both -1, the unset default, and 0 map to DateTime.MinValue. Any other stamp is passed to
	/// Helper.TimeFromUnixTimestamp.
	/// </summary>
	private DateTime GetDate(int dateTimeStamp) {
		if (dateTimeStamp == -1 || dateTimeStamp == 0)
			return DateTime.MinValue;
		return Helper.TimeFromUnixTimestamp(dateTimeStamp);
	}
}
