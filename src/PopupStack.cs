using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the open popups in the order they were opened; the last one is the current popup. Also
/// shows the message, error and confirm popups and the blockers of pending requests.
/// </summary>
public class PopupStack : MonoBehaviour
{
	public static PopupStack Instance { get; private set; }

	/// <summary>
	/// Parent of the popups (the scene's UIRoot object).
	/// </summary>
	public GameObject UIRoot;

	// ConfirmPopup prefab with a yes and a cancel button.
	public GameObject confirmPopup;
	// ConfirmPopup prefab with one button, for messages and errors; confirmPopup is used if empty.
	public GameObject messagePopup;
	// RequestBlocker prefab: a full screen collider with a label for the request's message.
	public GameObject requestBlocker;
	// DesyncPopup prefab: local or cloud progress, opened when ProgressSyncer finds they differ.
	public GameObject desyncPopup;

	public float openDuration = 0.2f;

	// Static, so the popups of a scene that was left drop out as they are destroyed.
	static List<GameObject> popups = new List<GameObject>();
	List<RequestBlocker> blockers = new List<RequestBlocker>();

	public static GameObject CurrentPopup
	{
		get
		{
			popups.RemoveAll(p => p == null);
			return popups.Count > 0 ? popups[popups.Count - 1] : null;
		}
	}

	public static bool popupsOpen
	{
		get { return CurrentPopup != null; }
	}

	void Awake()
	{
		Instance = this;
		if (UIRoot == null)
			UIRoot = gameObject;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	void OnEnable()
	{
		Messenger.AddListener<string, int>("ShowMessage", OnShowMessage);
		Messenger.AddListener<Callback>("OnMessageDiscard", OnMessageDiscard);
		Messenger.AddListener("DesyncProgress", OnDesyncProgress);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<string, int>("ShowMessage", OnShowMessage);
		Messenger.RemoveListener<Callback>("OnMessageDiscard", OnMessageDiscard);
		Messenger.RemoveListener("DesyncProgress", OnDesyncProgress);
	}

	void Update()
	{
		// A blocker whose request is gone (finished or cancelled without closing it) goes too.
		for (int i = blockers.Count - 1; i >= 0; i--)
		{
			if (blockers[i] == null || blockers[i].request == null)
			{
				if (blockers[i] != null)
					Destroy(blockers[i].gameObject);
				blockers.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Opens with a scale tween from zero.
	/// </summary>
	public void OpenPopup(GameObject popup)
	{
		if (popup == null)
			return;
		popup.transform.localScale = Vector3.zero;
		CustomOpenPopup(popup);
	}

	/// <summary>
	/// For popups that lay themselves out first and set their own start scale.
	/// </summary>
	public void CustomOpenPopup(GameObject popup)
	{
		if (popup == null)
			return;
		popups.Remove(popup);
		popups.Add(popup);
		if (popup.GetComponent<Popup>() == null)
			popup.AddComponent<Popup>();
		popup.SetActive(true);

		if (openDuration > 0)
			TweenScale.Begin(popup, openDuration, Vector3.one);
		else
			popup.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Closes the current popup without its callbacks.
	/// </summary>
	public void ClosePopup()
	{
		Close(CurrentPopup);
	}

	/// <summary>
	/// Closes the current popup as its close button does (the back key), so its onCancel runs.
	/// </summary>
	public void SM_ClosePopup()
	{
		GameObject current = CurrentPopup;
		if (current == null)
			return;
		Popup popup = current.GetComponent<Popup>();
		if (popup != null)
			popup.SM_ClosePopup();
		else
			Close(current);
	}

	public void Close(GameObject popup)
	{
		if (popup == null)
			return;
		popups.Remove(popup);
		Popup p = popup.GetComponent<Popup>();
		popup.SetActive(false);
		if (p == null || p.destroyOnClose)
			Destroy(popup);
		Messenger.Broadcast("PopupClosed");
	}

	public void ShowError(string message)
	{
		Show(message, null);
	}

	public void ShowError(string message, Callback onClose)
	{
		Show(message, onClose);
	}

	public void ShowMessage(string message)
	{
		Show(message, null);
	}

	/// <summary>
	/// The first label and callback go to the cancel button (also run by the back key), the second
	/// to the yes button: ("lbl_quitApplication", "btn_No", "btn_Yes", stay, quit).
	/// </summary>
	public void ShowConfirm(string message, string cancelText, string yesText, Callback onCancel, Callback onYes)
	{
		ConfirmPopup popup = Create(confirmPopup);
		if (popup == null)
			return;
		popup.text = message;
		popup.txtCancel = cancelText;
		popup.txtYes = yesText;
		popup.onCancel = onCancel;
		popup.onChoice1 = onYes;
		OpenPopup(popup.gameObject);
	}

	/// <summary>
	/// Texts are localized by the popup; a text that is not a key shows as it is.
	/// </summary>
	void Show(string message, Callback onClose)
	{
		ConfirmPopup popup = Create(messagePopup != null ? messagePopup : confirmPopup);
		if (popup == null)
		{
			Debug.LogWarning("PopupStack: " + message);
			return;
		}
		popup.text = message;
		popup.onChoice1 = onClose;
		popup.onCancel = onClose;
		OpenPopup(popup.gameObject);
	}

	ConfirmPopup Create(GameObject prefab)
	{
		if (prefab == null)
			return null;
		return NGUITools.AddChild(UIRoot, prefab).GetComponent<ConfirmPopup>();
	}

	void OnShowMessage(string message, int code)
	{
		ShowMessage(message);
	}

	void OnDesyncProgress()
	{
		if (desyncPopup != null)
			OpenPopup(NGUITools.AddChild(UIRoot, desyncPopup));
	}

	/// <summary>
	/// Sent right after "ShowMessage": the callback runs when that message is closed.
	/// </summary>
	void OnMessageDiscard(Callback onClose)
	{
		GameObject current = CurrentPopup;
		ConfirmPopup popup = current != null ? current.GetComponent<ConfirmPopup>() : null;
		if (popup != null)
		{
			popup.onChoice1 = onClose;
			popup.onCancel = onClose;
		}
		else if (onClose != null)
			onClose();
	}

	/// <summary>
	/// Only requests with a blocker message block the screen, one blocker for each.
	/// </summary>
	public void ShowRequestBlocker(object owner)
	{
		Request request = owner as Request;
		if (request == null || string.IsNullOrEmpty(request.blockerMessage) || requestBlocker == null)
			return;
		foreach (RequestBlocker b in blockers)
		{
			if (b != null && b.request == request)
				return;
		}

		GameObject go = NGUITools.AddChild(UIRoot, requestBlocker);
		RequestBlocker blocker = go.GetComponent<RequestBlocker>();
		if (blocker == null)
			blocker = go.AddComponent<RequestBlocker>();
		blocker.request = request;
		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = Localization.Get(request.blockerMessage);
		blockers.Add(blocker);
	}

	public void CloseRequestBlocker(object owner)
	{
		for (int i = blockers.Count - 1; i >= 0; i--)
		{
			if (blockers[i] == null || (object)blockers[i].request == owner)
			{
				if (blockers[i] != null)
					Destroy(blockers[i].gameObject);
				blockers.RemoveAt(i);
			}
		}
	}
}
