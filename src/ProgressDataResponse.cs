/*
 * Parses a progress sync reply: "d" becomes ProgressData unless it is an array, "i" becomes the
 * user id, and then base Response parsing runs.
 */
using System.Collections;

public class ProgressDataResponse : Response
{
	public ProgressData progressData;
	public int userId;

	public ProgressDataResponse() : base()
	{
	}

	public ProgressDataResponse(Hashtable ht) : base(ht)
	{
	}

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("d") && !(json["d"] is ArrayList))
		{
			progressData = ((Hashtable)json["d"]).toObject<ProgressData>();
		}
		if (json.Contains("i"))
		{
			userId = (int)json["i"];
		}
		base.FromJson(json);
	}
}
