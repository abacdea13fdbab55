/*
 * Each LevelEvent is one step of a level script. It instantiates its actions from Resources, runs
 * them when started, counts spawns and deaths reported by those actions, and starts the next
 * event, found by GameObject name, once enough enemies have spawned or enough are dead. A static
 * list tracks every live event. Events other than "finish" remove themselves after handing over.
 * "finish" can be replayed, and each replay raises its kill threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEvent : PauseBehaviour
{	
	/// <summary>
	/// Filled in Awake and emptied in OnDestroy, so it holds only events that currently exist.
	/// </summary>
	public static List<LevelEvent> events = new List<LevelEvent>();

	[HideInInspector]
	public int enemyId;
	[HideInInspector]
	public int whenLeft;
	/// <summary>
	/// -1 means the next event is triggered by spawn count. Any other value is the number of deaths
	/// that triggers it.
	/// </summary>
	[HideInInspector]
	public int startWhenDead = -1;

	private List<ActionData> actionsNodes;
	private List<GameObject> levelActionsToStart = new List<GameObject>();
	
	private int lootAmount;
	private int limit;
	private int fixedLimit;
	private string nextEvent;
	
	private int spawned;
	private int dead;
	
	private int timesPlayed;

	/// <summary>
	/// Registers in the static events list.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		events.Add(this);
	}

	/// <summary>
	/// Unregisters from the static events list.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		events.Remove(this);
	}
	
	public void StartEvent(bool unPause = false)
	{
		timesPlayed++;
		
		if (unPause) {
			if (GameAnalyticsManager.Instance) {
				GameAnalyticsManager.Instance.SubmitProgressEvent(Global.LevelId, GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart, 0);
			}
			LevelController.Instance.state = LevelState.Unpaused;
			Messenger.Broadcast("LevelStarted");
		}
		
		// Actions are re-created here only when a previous start has already executed and cleared
		// them.
		if (levelActionsToStart.Count == 0)
		{
			SetupActions();
		}
		
		if (name == "finish") {
			if (timesPlayed > 1) {
				// Finish event is reusable, so on scecond iteration his "limit" needed to be changed
				// Also "startWhenDead" also need to be changed.
				// startWhenDead represents enemy number, that should be killed before finish panel opens.
				// It depends on "limit" field, and, because of that, "startWhenDead" also should be changed.
				limit += fixedLimit;
				if (startWhenDead > -1) {
					// Example: fixedLimit 10 and whenLeft 3 give limit 20 and startWhenDead 17 on
					// the second play.
					startWhenDead = limit - whenLeft;
				}
			}
		} else {
			dead = 0;
			spawned = 0;
		}

		// Set to -1 so the first EnemySpawned call makes it 0.
		enemyId = -1;
		
		foreach (GameObject action in levelActionsToStart)
		{
			if (action != null) {
				action.SendMessage("Execute");
			}
		}
		// Cleared so that a later start builds fresh action instances instead of re-executing
		// these.
		levelActionsToStart.Clear();
	}
	
	public void Setup(EventData data)
	{
		name = data.name;
		actionsNodes = data.actions;
		nextEvent = data.nextEvent;

		foreach (ActionData action in data.actions)
		{
			// limit totals all action limits. For example, two actions of 5 give 10, and whenLeft
			// 3 then triggers the next event after 7 deaths.
			limit += action.limit;
		}
		fixedLimit = limit;

		if (data.whenLeft != -1)
		{
			whenLeft = data.whenLeft;
			startWhenDead = limit - whenLeft;
		}
		
		if (data.loot != null)
		{
			lootAmount = data.loot.amount;
		}
		
		SetupActions();

		// The "start" event begins immediately and unpauses the level.
		if (name == "start")
		{
			StartEvent(true);
		}
	}

	public void EnemySpawned()
	{
		enemyId++;
		spawned++;
		if (startWhenDead == -1)
		{
			// In spawn mode, a negative limit starts the next event on the first spawn.
			if (spawned == limit || limit < 0)
			{
				StartNextEvent();
			}
		}
	}

	public void CustomEnemiesSpawned(int value)
	{
		if (startWhenDead > -1)
		{
			// Extra spawned enemies raise the death threshold by the same amount.
			startWhenDead += value;
		}
	}

	public void EnemyDied()
	{
		dead++;
		if (startWhenDead > -1 && dead == startWhenDead)
		{
			StartNextEvent();
		}
	}

	private void StartNextEvent()
	{
		GameObject newEvent = GameObject.Find(nextEvent);
		// Does not start the next event once the level has finished. Still removes itself unless
		// named "finish".
		if (newEvent != null && LevelController.Instance.state != LevelState.Finished)
		{
			newEvent.SendMessage("StartEvent", false);
		}
		if (name != "finish")
		{
			RemoveSelf();
		}
	}

	private void SetupActions()
	{
		// One list of loot enemy ids is drawn per setup and passed to every action of this event.
		List<int> enemiesWithLootId = Helper.GetRandomArray(fixedLimit, lootAmount);
		foreach (ActionData action in actionsNodes)
		{
			// A "TermiteSpawner" action loads the "TermiteHoleSpawner" prefab. Actions with no
			// matching prefab are skipped.
			string actionName = (action.name == "TermiteSpawner") ? "TermiteHoleSpawner" : action.name;
			GameObject resource = Resources.Load("Game/Actions/" + actionName, typeof(GameObject)) as GameObject;
			if (resource != null)
			{
				GameObject levelAction = Instantiate(resource) as GameObject;
				levelAction.SendMessage("Init", action);
				levelAction.SendMessage("SetupEvent", this);
				levelAction.SendMessage("SetupEventLoot", enemiesWithLootId);
				levelActionsToStart.Add(levelAction);
			}
		}
	}
}
