using UnityEngine;

/// <summary>
/// The level's top UI panel; effects that draw over the bugs are added to it, and each scored kill
/// floats its points up from where the bug was (a ScoreLabel, reused once it has hidden itself).
/// </summary>
public class TopPanel : MonoBehaviour
{
	public static TopPanel Instance { get; private set; }

	public GameObject scoreLabel;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		LevelController.OnScoreUpdate += ShowScore;
	}

	void OnDisable()
	{
		LevelController.OnScoreUpdate -= ShowScore;
	}

	void ShowScore(int score, int comboScore, Vector2 position, bool showScoreLabel)
	{
		if (!showScoreLabel)
			return;

		ScoreLabel label = null;
		foreach (ScoreLabel hidden in GetComponentsInChildren<ScoreLabel>(true))
			if (!hidden.gameObject.activeSelf)
				label = hidden;
		if (label == null)
			label = NGUITools.AddChild(gameObject, scoreLabel).GetComponent<ScoreLabel>();

		// ScoreLabel starts its rise from where it is when enabled.
		label.transform.position = position;
		label.GetComponent<UILabel>().text = (score + comboScore).ToString();
		label.gameObject.SetActive(true);
	}
}
