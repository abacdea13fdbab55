/*
 * A one-shot component that collects form fields, signs them, posts them and then destroys itself
 * after success, failure, timeout or cancel. The form goes out as two fields: the base64 of the
 * raw form bytes and the base64 of an HMAC-SHA256 over those bytes. The HMAC key is the base URL
 * plus a secret. A 401 reply starts a Facebook login and, if it succeeds, a retry with the stored
 * auth token.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

public class Request: MonoBehaviour
{
	private string secret = "YOUR_REQUEST_SIGNING_SECRET";
	
	private WWW www;
	
	public bool logFailure = true;
	
	public static int Timeout = 15; // In seconds
 	public static int Thresold = 5; // In requests
	
	public string blockerMessage;
	
	private WWWForm form = new WWWForm();
	
	/// <summary>
	/// Static name map used by every AddField; a name listed in it is replaced before it reaches
	/// the form.
	/// </summary>
	private static Dictionary<string, string> xlate = new Dictionary<string, string>();
	
	private void Awake()
	{
		// Every request starts with the platform name, in lowercase, as a field.
		AddField("platform", Platform.GetName().ToLower());
	}
	
	public void AddField(string name, string value)
	{
		if(xlate.ContainsKey(name))
			name = xlate[name];
		
		form.AddField(name, value);
	}
	
	public void AddField(string name, int value)
	{
		if(xlate.ContainsKey(name))
			name = xlate[name];
		
		form.AddField(name, value);
	}
	
	public void AddField(string name, bool value)
	{
		if(xlate.ContainsKey(name))
			name = xlate[name];
		
		// Booleans are sent as 1 or 0.
		form.AddField(name, value ? 1 : 0);
	}
	
	public void AddField(string name, float value)
	{
		if(xlate.ContainsKey(name))
			name = xlate[name];
		
		// Keeps one decimal place, so 2.46 is sent as "2.5".
		form.AddField(name, value.ToString("0.0"));	// Inaccurate, but should be enough
	}
	
	public void Send<T>(string URL) where T : Response, new()
	{
		Send<T>(URL, null);
	}
	
	public void Send<T>(string URL, Callback<T> OnSuccess) where T : Response, new()
	{
		Send<T>(URL, OnSuccess, null);
	}
	
	public void Send<T>(string URL, Callback<T> OnSuccess, Callback OnFailure) where T : Response, new()
	{
		StartCoroutine(SendCoroutine<T>(URL, OnSuccess, OnFailure));
	}
	
	public void Cancel()
	{
			StopAllCoroutines();
			Debug.Log("request canceled");
			if (!string.IsNullOrEmpty(blockerMessage)) {
		    	Debug.Log("blocker should be downed: " + blockerMessage);
		        PopupStack.Instance.CloseRequestBlocker(this);
			}
			Destroy(this);
	}
	
	public IEnumerator SendCoroutine<T>(string URL, Callback<T> OnSuccess, Callback OnFailure) where T : Response, new()
	{
		if (PopupStack.Instance != null) {
		   PopupStack.Instance.ShowRequestBlocker(this);
		}
		
		www = new WWW(URL, GetSignedForm(form));
		
		// Real time is checked each frame, so the Timeout default of 15 seconds does not depend on
		// time scale.
		float stop = Time.realtimeSinceStartup + Timeout;
		while(!www.isDone && Time.realtimeSinceStartup < stop)
			yield return null;
		
		T response = new T();
		
		if(www.isDone)
		{
			response.request = this;
			
			if(www.error == null)
			{ 
				Hashtable ht = MiniJsonExtensions.hashtableFromJson(www.text);

				// A body that cannot be parsed leaves the response unfilled, but it is still
				// passed to OnSuccess.
				if (ht != null)
					response.FromJson(ht);
						
				// Auth intercept
				if(response.code == Response.CODE_AUTHREQUIRED)
				{
						Debug.LogWarning("caught auth required");
				    FacebookController.Instance.FacebookMe();
				    
				     // that should defer processing _original_ request
				    while (FacebookController.Instance.loginRequest != null) {
				        yield return null;
				    }
				    
  				    // After login the token is added and a new coroutine sends again. If login
  				    // failed, the caller gets the 401 response through OnSuccess, not OnFailure.
  				    if (FacebookController.IsAuthenticated) {
    					    UseToken();
					    // retry
					    StartCoroutine(SendCoroutine<T>(URL, OnSuccess, OnFailure));
					    
					} else {
					    // stop communcation trampoline
					    Cancel();
					    // propagate that request is failed 
  					    if (OnSuccess != null) {
					      OnSuccess(response);
					    }
          }
					
					yield break;
				}
				
				if(OnSuccess != null)
					OnSuccess(response);
			}
			else
			{
					Debug.LogWarning(www.text);
					Debug.LogError(www.error);
					
					if(OnFailure != null)
						OnFailure();
			}
			
			www.Dispose();
		}
		else
		{
			www.Dispose();
			
			if(OnFailure != null)
					OnFailure();
			
			Debug.LogWarning("Request timed out");
		}
		
		// Reached after the completed and timed-out paths; the 401 paths leave earlier through
		// yield break.
		Destroy(this);
	}
	
	private byte[] GetTheKey()
	{
	    string key = NetworkController.BASE_URL + secret;
	    return Encoding.UTF8.GetBytes(key);
	}
	
	private WWWForm GetSignedForm(WWWForm origForm)
	{
		// set propper language
	    AddField("ll", GameSettings.Instance == null ? "en" : GameSettings.Instance.GetCurrentLanguage());
	    
	    byte[] sign;
	    using (var hmacsha256 = new HMACSHA256(GetTheKey())) {
	        sign = hmacsha256.ComputeHash(origForm.data);
	    }
	    
	    WWWForm newForm = new WWWForm();
	    string srepr = "sr";
	    string rsign = "rs";
	    newForm.AddField(srepr, Convert.ToBase64String(origForm.data));
	    newForm.AddField(rsign, Convert.ToBase64String(sign));
	    return newForm;
	}

	/// <summary>
	/// Adds the stored auth token only when the key exists and its value is not empty.
	/// </summary>
	public void UseToken() {
			  // fix auth on retry
        if (PlayerPrefsExt.HasKey("authtoken"))
    		{
    		  string at = PlayerPrefsExt.GetString("authtoken");
    		  if (at != string.Empty)
    		  {
 		        AddField("authtoken", at);
    		  }
    		}

	}
}
