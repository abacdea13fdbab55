using UnityEngine;
using System.Collections;

/// <summary>
/// A level's "Loot" tutorial: the first-time hint of a power-up (Hint_&lt;type&gt;_Title). Once the level
/// runs it pauses it and shows the hint as TipGenerator does, resuming when the hint closes. A win
/// records the hint as used ("&lt;type&gt;HintUsed", LevelController.powerUpHintShowed), and a used hint
/// is not shown again. One hint a level run (powerUpHintShowed holds one): while it holds another
/// power-up, this tutorial shows nothing.
/// </summary>
public class LootTutorial : MonoBehaviour
{
	public void ReadParams(TutorialData data)
	{
		PowerUp powerUp = Helper.GetPowerUpName(data.type);
		LevelController level = LevelController.Instance;
		if (PlayerPrefsExt.GetInt(data.type + "HintUsed") == 1 || (level.powerUpHintShowed != PowerUp.Null && level.powerUpHintShowed != powerUp)) {
			return;
		}
		level.powerUpHintShowed = powerUp;
		StartCoroutine(ShowHint(data.type));
	}

	IEnumerator ShowHint(string id)
	{
		// A restart or a tip still holds the level: the hint waits for it to run.
		while (!LevelController.Instance.Unpaused) {
			yield return null;
		}
		LevelController.Instance.isRestarting = true;
		LevelController.Instance.Pause(false);
		HintGenerator.Instance.GenerateHint(id, OnClose);
	}

	void OnClose()
	{
		LevelController.Instance.Unpause(false);
	}
}
