using UnityEngine;

/// <summary>
/// Base of every popup the PopupStack opens. Plain popups carry it as is; ConfirmPopup and the
/// other popup classes extend it. The callbacks are set by whoever opens the popup.
/// </summary>
public class Popup : MonoBehaviour
{
	/// <summary>
	/// Runs after the popup is closed by its close button or the back key (SM_ClosePopup), and by
	/// ConfirmPopup's cancel button.
	/// </summary>
	public Callback onCancel;
	public Callback onChoice1;
	public Callback onTimeOut;

	/// <summary>
	/// False keeps the back key from closing the popup.
	/// </summary>
	public bool freeToClose = true;

	/// <summary>
	/// Popups made from a prefab are destroyed when closed; a popup that is a scene object and is
	/// opened again (the win/lose popup) is only deactivated.
	/// </summary>
	public bool destroyOnClose = true;

	public void SM_ClosePopup()
	{
		if (PopupStack.Instance != null)
			PopupStack.Instance.Close(gameObject);
		else
			gameObject.SetActive(false);

		// The popup is off the stack before the callback, so the callback sees what is left open.
		if (onCancel != null)
			onCancel();
	}
}
