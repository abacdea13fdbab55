using UnityEngine;

/// <summary>
/// A map button that opens a small menu of more buttons; a tap toggles it, a swipe on the map or
/// the ad button closes it.
/// </summary>
public class ExpandMenu : MonoBehaviour
{
	// The buttons that show while the menu is open.
	public GameObject content;

	bool expanded;

	void Start()
	{
		Apply();
	}

	void OnClick()
	{
		expanded = !expanded;
		Apply();
	}

	public void ResetCollapse()
	{
		expanded = false;
		Apply();
	}

	void Apply()
	{
		if (content != null)
			content.SetActive(expanded);
	}
}
