using System.Collections;
using UnityEngine;

/// <summary>
/// An app request from the Graph "me/apprequests" data: its id, action_type ("send" or "askfor")
/// and the friend in "from". gameobject is the list row that shows it.
/// </summary>
public class UserRequest
{
	public string id = string.Empty;
	public string actionType = string.Empty;
	public string message = string.Empty;
	public FacebookFriend friend = new FacebookFriend();
	public GameObject gameobject;
	
	public void FromJson(Hashtable json)
	{
		if(json.Contains("id")) id = json["id"].ToString();
		if(json.Contains("action_type")) actionType = (string)json["action_type"];
		if(json.Contains("message")) message = (string)json["message"];
		if(json["from"] is Hashtable) friend.FromJson((Hashtable)json["from"]);
	}
}
