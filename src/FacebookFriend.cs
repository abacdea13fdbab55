using System.Collections;

/// <summary>
/// A friend from the Graph "me/friends" data (id, name, first_name).
/// </summary>
public class FacebookFriend
{
	public string id = string.Empty;
	public string name = string.Empty;
	public string firstName = string.Empty;
	
	public void FromJson(Hashtable json)
	{
		if(json.Contains("id")) id = json["id"].ToString();
		if(json.Contains("name")) name = (string)json["name"];
		if(json.Contains("first_name")) firstName = (string)json["first_name"];
	}
}
