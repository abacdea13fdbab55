using System.Collections;

/// <summary>
/// Server reply to user/facebook. The keys follow the protocol's existing names: "authtoken" and
/// "token" as the request fields and prefs call them, "u" user id, "f" facebook id and "n" name
/// as in PlayerInfo.
/// </summary>
public class AuthResponse : Response
{
	public string authtoken;
	public string facebookToken;
	public string facebook_id;
	public string userName;
	public int userId;
	
	public AuthResponse() : base()
	{
	}
	
	public AuthResponse(Hashtable ht) : base(ht)
	{
	}
	
	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		
		if(json.Contains("authtoken")) authtoken = (string)json["authtoken"];
		if(json.Contains("token")) facebookToken = (string)json["token"];
		if(json.Contains("u")) userId = (int)json["u"];
		if(json.Contains("f")) facebook_id = (string)json["f"];
		if(json.Contains("n")) userName = (string)json["n"];
	}
}
