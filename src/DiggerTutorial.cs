using UnityEngine;

/// <summary>
/// Pointer that shows what to tap: it follows its target until the target is gone or duration has
/// passed. It is shown in the first level where it appears (every try of that level), and not in
/// later levels; the prefs keys are "&lt;key&gt;TapTutorial" and "&lt;key&gt;TutorialLastLevel".
/// IceTutorial and WoodenTutorial are the same pointer under their own keys.
/// </summary>
public class DiggerTutorial : MonoBehaviour
{
	public float duration = 3f;

	private GameObject target;
	private float timer;

	protected virtual string Key
	{
		get { return "Digger"; }
	}

	public void Setup(GameObject target)
	{
		string shownKey = Key + "TapTutorial";
		string levelKey = Key + "TutorialLastLevel";
		if (PlayerPrefs.GetInt(shownKey) == 1 && PlayerPrefs.GetInt(levelKey) != Global.LevelId)
		{
			Destroy(gameObject);
			return;
		}
		PlayerPrefs.SetInt(shownKey, 1);
		PlayerPrefs.SetInt(levelKey, Global.LevelId);

		this.target = target;
		transform.position = target.transform.position;
	}

	void Update()
	{
		timer += Time.deltaTime;
		if (target == null || !target.activeInHierarchy || timer >= duration)
		{
			Destroy(gameObject);
		}
		else
		{
			transform.position = target.transform.position;
		}
	}
}
