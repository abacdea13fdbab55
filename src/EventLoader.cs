using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the level's events: one object a LevelEvent, named as the event so that the event before
/// it finds it by name. The "start" event starts itself in Setup.
/// </summary>
public class EventLoader : MonoBehaviour
{
	public static EventLoader Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void Load(List<EventData> events)
	{
		if (events == null)
		{
			return;
		}

		// Every event object exists before any event is set up, since setting up "start" runs it.
		List<LevelEvent> created = new List<LevelEvent>();
		foreach (EventData data in events)
		{
			GameObject eventObject = new GameObject(data.name);
			eventObject.AddComponent<DestroyOnRestart>();
			created.Add(eventObject.AddComponent<LevelEvent>());
		}
		for (int i = 0; i < events.Count; i++)
		{
			created[i].Setup(events[i]);
		}
	}
}
