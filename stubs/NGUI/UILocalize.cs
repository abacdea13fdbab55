// Stand-in for NGUI: UILocalize, which sets its label's text from Localization by key when enabled and when the language
// changes.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	// The key of the text; empty takes the label's own text as the key.
	public string key;

	bool mStarted;

	void OnEnable()
	{
		if (mStarted) OnLocalize();
	}

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	public void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
