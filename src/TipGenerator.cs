/*
 * A level action that pauses the level and, after a tenth of a second, shows the hint with the
 * read id. When the hint closes, it unpauses and reports to the level event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TipGenerator : LevelAction {
	string id;

	public override void Execute() {
		LevelController.Instance.isRestarting = true;
		LevelController.Instance.Pause(false);
		StartCoroutine(ShowHint());
	}
	
	IEnumerator ShowHint() {
		yield return new WaitForSeconds(0.1f);
		HintGenerator.Instance.GenerateHint(id, OnClose);
	}

//--------------------------------------------
    public override void ReadParams(ActionData data)
    {
		id = data.id;
    }
//--------------------------------------------
	void OnClose() {
		LevelController.Instance.Unpause(false);
		levelEvent.EnemySpawned();
	}
}
