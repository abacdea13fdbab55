using UnityEngine;

/// <summary>
/// Opens the hint popup of a tip: its InfoPage shows the hint's title, text and picture
/// (Hint_&lt;id&gt;_Title, Hint_&lt;id&gt;_Description), and closing the popup calls onClose.
/// </summary>
public class HintGenerator : MonoBehaviour
{
	public static HintGenerator Instance { get; private set; }

	// Popup prefab with a Popup component and an InfoPage among its children.
	public GameObject hintPopup;

	void Awake()
	{
		Instance = this;
	}

	public void GenerateHint(string id, Callback onClose)
	{
		GameObject popup = NGUITools.AddChild(PopupStack.Instance.UIRoot, hintPopup);
		InfoPage page = popup.GetComponentInChildren<InfoPage>();
		if (page != null)
		{
			page.Init(id);
		}
		popup.GetComponent<Popup>().onCancel += onClose;
		PopupStack.Instance.OpenPopup(popup);
	}
}
