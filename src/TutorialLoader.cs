/*
 * Keeps a level's tutorial data and instantiates one tutorial prefab per entry, chosen by the name
 * "<type>Tutorial", on setup and again on each OnRestart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TutorialLoader : PauseBehaviour
{
	private static TutorialLoader _instance;
	public static TutorialLoader Instance
	{
		get { return _instance; }
	}

	public GameObject[] tutorials;
	private List<TutorialData> _data;

	public void Setup(LevelData level)
	{
		_data = level.tutorials;

		OnRestart();
	}

	public override void OnRestart()
	{
		if (_data != null) {
			foreach (TutorialData tutorialData in _data) {
				// First throws when no prefab name matches the tutorial type.
				var tutorial = Instantiate(tutorials.Where(t => t.name == tutorialData.tutorialType + "Tutorial").First()) as GameObject;
				tutorial.SendMessage("ReadParams", tutorialData);
			}
		}
	}

	protected override void Awake()
	{
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy(gameObject);
		}
	}
}
