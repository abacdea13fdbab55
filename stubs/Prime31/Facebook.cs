// Stand-in for the Prime31 Facebook plugin (Android) and its core types (P31Error, HTTPVerb): a plain sign-in as the local user
// that the start configures (FacebookAndroid.localUserId/localUserName/localAccessToken/localFriends "id:Name;id:Name").
// With no access token set, login, reauthorization, dialogs and Graph requests fail. Events and callbacks fire from the frame loop (Host.Later).
// An app request logs the ids it goes to.
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb { GET, DELETE }

	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }

		public override string ToString() { return message; }
	}
}

public enum FacebookSessionLoginBehavior { SSO_WITH_FALLBACK, SSO_ONLY }

public class FacebookManager : MonoBehaviour
{
	public static Action sessionOpenedEvent;
	public static Action<P31Error> loginFailedEvent;
	public static Action<string> dialogCompletedWithUrlEvent;
	public static Action<P31Error> dialogFailedEvent;
	public static Action reauthorizationSucceededEvent;
	public static Action<P31Error> reauthorizationFailedEvent;
}

public static class FacebookAndroid
{
	public static string localUserId = string.Empty;
	public static string localUserName = string.Empty;
	public static string localAccessToken = string.Empty;
	public static string localFriends = string.Empty;

	static bool sessionOpen;
	static List<object> permissions = new List<object>();
	static int lastRequestId;

	internal static bool HasUser { get { return !string.IsNullOrEmpty(localAccessToken); } }

	public static void init(bool printKeyHash)
	{
	}

	public static void setSessionLoginBehavior(FacebookSessionLoginBehavior b)
	{
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Host.Later(() => {
			if (!HasUser)
			{
				if (FacebookManager.loginFailedEvent != null) FacebookManager.loginFailedEvent(new P31Error("no Facebook user is set"));
				return;
			}
			Open(permissions);
			if (FacebookManager.sessionOpenedEvent != null) FacebookManager.sessionOpenedEvent();
		});
	}

	public static void reauthorizeWithReadPermissions(string[] permissions)
	{
		Host.Later(() => {
			if (!HasUser)
			{
				if (FacebookManager.reauthorizationFailedEvent != null) FacebookManager.reauthorizationFailedEvent(new P31Error("no Facebook user is set"));
				return;
			}
			Open(permissions);
			if (FacebookManager.reauthorizationSucceededEvent != null) FacebookManager.reauthorizationSucceededEvent();
		});
	}

	static void Open(string[] granted)
	{
		sessionOpen = true;
		foreach (string p in granted)
			if (!permissions.Contains(p))
				permissions.Add(p);
	}

	public static void logout()
	{
		sessionOpen = false;
		permissions.Clear();
	}

	public static string getAccessToken()
	{
		return sessionOpen ? localAccessToken : string.Empty;
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>(permissions);
	}

	// Request dialogs complete with the url the native dialog returns ("fbconnect://success?request=N&to[0]=id..."); other dialogs (shares) with "".
	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		Host.Later(() => {
			if (!HasUser)
			{
				if (FacebookManager.dialogFailedEvent != null) FacebookManager.dialogFailedEvent(new P31Error("no Facebook user is set"));
				return;
			}
			string url = string.Empty;
			if (dialogType == "apprequests")
			{
				url = "fbconnect://success?request=" + (++lastRequestId);
				string to;
				if (options != null && options.TryGetValue("to", out to))
				{
					Debug.Log("Facebook: app request to " + to);
					string[] ids = to.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < ids.Length; i++)
						url += "&to%5B" + i + "%5D=" + ids[i];
				}
			}
			if (FacebookManager.dialogCompletedWithUrlEvent != null) FacebookManager.dialogCompletedWithUrlEvent(url);
		});
	}

	// The local user's friends from localFriends ("id:Name;id:Name").
	internal static List<KeyValuePair<string, string>> Friends()
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		foreach (string entry in (localFriends ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int colon = entry.IndexOf(':');
			if (colon > 0)
				list.Add(new KeyValuePair<string, string>(entry.Substring(0, colon).Trim(), entry.Substring(colon + 1).Trim()));
		}
		return list;
	}
}

public class Facebook
{
	static Facebook _instance;

	public static Facebook instance { get { return _instance ?? (_instance = new Facebook()); } }

	// A Graph object whose text is its JSON, as the plugin's result objects print (FacebookController parses data.ToString()).
	class GraphObject : Hashtable
	{
		public override string ToString() { return MiniJSON.jsonEncode(this); }
	}

	// Answers "me/friends..." from the local friend list, "me/apprequests..." with no requests, and DELETE with success.
	public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
	{
		// Unlike the plugin, nothing goes to the Facebook Graph API: the result is built from the
		// local fields, and a GET to any other path gets an empty object.
		Host.Later(() => {
			if (!FacebookAndroid.HasUser)
			{
				completionHandler("no Facebook user is set", null);
				return;
			}
			GraphObject result = new GraphObject();
			if (verb == HTTPVerb.DELETE)
			{
				result["success"] = true;
			}
			else if (path.StartsWith("me/friends"))
			{
				ArrayList data = new ArrayList();
				foreach (KeyValuePair<string, string> f in FacebookAndroid.Friends())
				{
					GraphObject friend = new GraphObject();
					friend["id"] = f.Key;
					friend["name"] = f.Value;
					friend["first_name"] = f.Value.Split(' ')[0];
					friend["picture"] = new Hashtable { { "data", new Hashtable { { "url", string.Empty } } } };
					data.Add(friend);
				}
				result["data"] = data;
			}
			else if (path.StartsWith("me/apprequests"))
			{
				result["data"] = new ArrayList();
			}
			completionHandler(null, result);
		});
	}

	public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
	{
		// Any id gets a blank 100 x 100 texture, where the plugin downloads that user's profile
		// picture.
		Host.Later(() => completionHandler(new Texture2D(100, 100)));
	}
}
