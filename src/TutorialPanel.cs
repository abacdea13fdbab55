using UnityEngine;

/// <summary>
/// Full screen panel over the level for tutorials and the win effect: its background takes the
/// touches while it is shown, and the back key does not pause the level.
/// </summary>
public class TutorialPanel : MonoBehaviour
{
	public static TutorialPanel Instance { get; private set; }

	// Shown and hidden; this object stays active so Instance is set.
	public GameObject content;
	public UILabel label;

	[HideInInspector]
	public bool TutorialActive;

	void Awake()
	{
		Instance = this;
	}

	public void Enable(string text)
	{
		TutorialActive = true;
		if (content != null)
			content.SetActive(true);
		if (label != null)
			label.text = text;
	}

	public void Disable()
	{
		TutorialActive = false;
		if (content != null)
			content.SetActive(false);
	}
}
