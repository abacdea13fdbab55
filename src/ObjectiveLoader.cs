/*
 * Fills the level bar with objective widgets. The list overload creates one slot per objective,
 * laid out left to right, and puts in it the prefab named after the objective type, which then
 * reads its parameters. The boss overload hides the bar's first child and adds a single boss
 * objective with a health bar.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ObjectiveLoader : PauseBehaviour
{
	private static ObjectiveLoader _instance;
	public static ObjectiveLoader Instance {
		get { return _instance; }
	}

	public GameObject levelBar;
	public GameObject objectiveSlot;

	public GameObject[] objectives;
	
	protected override void Awake()
	{
		base.Awake();
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy(gameObject);
		}
	}

	public void Setup(List<ObjectiveData> objectivesData)
	{
		// Setup objectives
		float objectiveWidth = 300;
		float correctionPos = -57; // to set objectives at center

		// Slots are 300 units apart starting at -57, so two objectives sit at x -57 and 243.
		for (int i = 1; i <= objectivesData.Count; i++) {
			GameObject objectiveSlot = Helper.Instantiate(this.objectiveSlot, new Vector2(correctionPos, 0), levelBar);
			correctionPos += objectiveWidth;
			
			// First throws InvalidOperationException when no prefab is named "<type>Objective".
			GameObject objective = NGUITools.AddChild(objectiveSlot, objectives.Where(o => o.name == objectivesData[i - 1].objectiveType + "Objective").First());
			objective.SendMessage("ReadParams", objectivesData[i - 1]);
		}
	}

	public void Setup(ActionData bossAction)
	{
		levelBar.transform.GetChild(0).gameObject.SetActive(false);

		// Creation
		GameObject bossObjective = NGUITools.AddChild(levelBar, objectives[2]);

		// The boss objective sits 25 units lower than its default position.
		bossObjective.transform.localPosition -= new Vector3(0, 25, 0);
		bossObjective.GetComponent<BossObjective>().SetupHpBar(bossAction);
	}
}
