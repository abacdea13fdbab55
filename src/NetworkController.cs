/*
 * Persistent singleton for network access. It adds Request components to its own object, forwards
 * sends to them and probes whether the base URL can be reached. A probe resets the status to false
 * and updates it only when its coroutine finishes, without notifying anyone. The UI blocker
 * helpers track one blocking request and close its popup. They can also show a message and hold
 * back a close callback until that message is dismissed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public delegate void CallbackStatus(int code);

/// <summary>
/// Низкоуровневый слой для работы с сетью. 
///
/// Также содержит метод IsConnected, который говорит об отношении сети.
/// Реализация, что с чем коннектиться, здесь не имеет значения.
/// </summary>
public class NetworkController : MonoBehaviour 
{
	public static string BASE_URL = "http://api.game-server.example/api/1/";
	
	private static NetworkController _instance;
	
	public static NetworkController Instance
	{
		get
		{
			// AddComponent runs Awake at once while _instance is still null, so Awake claims the
			// instance, names the object and keeps it across scene loads.
			if(_instance == null)
			{
				// Creating nonexistent instance
				GameObject networkControllerObject = new GameObject();
				_instance = networkControllerObject.AddComponent<NetworkController>();
			}
			return _instance;
		}
	}
	
	/**
	 * Connection status tools
	 **/
	private bool _connectionStatus;
	
	void Awake()
	{	
		if(_instance == null)
		{
			_instance = this;
			
			gameObject.name = GetType().ToString();
			
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// A second controller that appears in a loaded scene removes its whole object, so one
			// instance remains.
			Destroy(gameObject);
		}
	}
	
	System.Collections.IEnumerator CheckInternetConnection() 
	{
		WWW www = new WWW(BASE_URL);
		yield return www;
		// Any request error counts as disconnected, and the status stays false while the request
		// is pending.
		_connectionStatus = (www.error == null);
	}
	
	/// <summary>
	/// Проверяет есть ли у устройства связь с сервером.
	/// После запроса на проверку статус обновляется в IsConnectedToInternet,
	/// но не сигналится. 
	/// </summary>
	public void CheckConnectionState()
	{
		_connectionStatus = false;
		
		StartCoroutine(CheckInternetConnection());
	}

	public bool IsConnectedToInternet
	{
		get
		{
			return _connectionStatus;
		}
	}

	/// <summary>
	/// This is separate from the probe result, and nothing here sets it.
	/// </summary>
	public static bool IsConnected { get; set; }

	// lock ui blocker, contains reference to corresponding Request, synchronuously
	private Request blockingRequest;
	private bool uiBlocked
	{
			get
			{
					return blockingRequest != null;
			}
	}
	private void BlockUI(Request req, string msg)
	{
		req.blockerMessage = msg;
		BlockUI(req);
	}

	private void BlockUI(Request req)
	{
			// A request without a blocker message never becomes the blocking one.
			if (string.IsNullOrEmpty(req.blockerMessage)) {
					return;
			}
			if (uiBlocked) {
					Debug.Log("Double block - this should be safely ignored for shop requests and for game scene - otherwise this is a bug to be fixed");
			}
			blockingRequest = req;
	}
	private void UnblockUI(Request orequest)
	{
			UnblockUI(orequest, string.Empty);
	}

	private void UnblockUI(Request orequest, string msg)
	{
			UnblockUI(orequest, msg, 0);
	}

	private void UnblockUI(Request orequest, string msg, int code)
	{
			if (uiBlocked) {
					PopupStack.Instance.CloseRequestBlocker(orequest);
					if (!string.IsNullOrEmpty(msg)) {
							Messenger.Broadcast<string, int>("ShowMessage", msg, code);
					}
			}
	}
	private void UnblockUI(Request orequest, string msg, Callback onClose)
	{
			if (uiBlocked) {
					UnblockUI(orequest, msg, onClose, 3000);
			}
			else {
					onClose();
			}
	}

	/// <summary>
	/// When a message is shown, onClose is broadcast so the message popup can run it on discard;
	/// otherwise it runs at once. The three-argument overload passes code 3000.
	/// </summary>
	private void UnblockUI(Request orequest, string msg, Callback onClose, int code)
	{
			if (uiBlocked) {
					PopupStack.Instance.CloseRequestBlocker(orequest);
			
					if (!string.IsNullOrEmpty(msg)) {
							Messenger.Broadcast<string, int>("ShowMessage", msg, code);
							Messenger.Broadcast<Callback>("OnMessageDiscard", onClose);
					} else {
  					onClose();
					}
			}
			else {
	  			onClose();
			}
	}
	
	public Request CreateRequest()
	{
		return gameObject.AddComponent<Request>();
	}
	
	public void GenericSend<T>(Request request, string URL, Callback<T> handler = null) where T : Response, new()
	{
		GenericSend(request, URL, handler, OnTimeout);
	}

	public void GenericSend<T>(Request request, string URL, Callback<T> success, Callback failure) where T : Response, new()
	{
			request.Send<T>(URL, success, failure);
	}
	
	private void OnTimeout()
	{
	}
}
