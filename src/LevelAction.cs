using System.Collections.Generic;

/// <summary>
/// Base of the actions a LevelEvent loads from Game/Actions: the event sends Init with the action's
/// data, SetupEvent with itself and SetupEventLoot with the ids of its enemies that carry loot,
/// then Execute when the event starts.
/// </summary>
public class LevelAction : PauseBehaviour
{
	[UnityEngine.HideInInspector]
	public LevelEvent levelEvent;

	public void Init(ActionData data)
	{
		ReadParams(data);
		AfterReadParams();
	}

	public void SetupEvent(LevelEvent levelEvent)
	{
		this.levelEvent = levelEvent;
	}

	public virtual void ReadParams(ActionData data)
	{
	}

	/// <summary>
	/// Runs right after ReadParams, for settings worked out from several params.
	/// </summary>
	public virtual void AfterReadParams()
	{
	}

	public virtual void SetupEventLoot(List<int> enemiesWithLootId)
	{
	}

	public virtual void Execute()
	{
	}
}
