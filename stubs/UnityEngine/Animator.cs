// Stand-in for the Unity engine (UnityEngine): Animator, keeping its bools, state and speed. Nothing is animated; the events
// that only an animation clip would call are registered with AddEvent (from the start, or from setting a bool) and sent by
// Host.Step in (scaled) time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string state;
		List<float> eventTimes = new List<float>();
		List<string> eventNames = new List<string>();
		float clock;
		int fired;
		// The events at the end of the clip that setting a bool plays (the bool, time, function), and the clocks of those playing.
		List<string> boolNames = new List<string>(), boolFunctions = new List<string>();
		List<float> boolTimes = new List<float>();
		readonly Dictionary<int, float> boolClocks = new Dictionary<int, float>();

		public void SetBool(string name, bool value)
		{
			int i = boolNames.IndexOf(name);
			if (value && !GetBool(name) && i >= 0) boolClocks[i] = 0f;
			bools[name] = value;
		}

		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

		public void Play(string stateName)
		{
			state = stateName;
			Restart();
		}

		// SendMessage(functionName) to this object `time` seconds after the animator is enabled (and after each Play).
		public void AddEvent(float time, string functionName)
		{
			int i = eventTimes.FindLastIndex(t => t <= time) + 1;
			eventTimes.Insert(i, time);
			eventNames.Insert(i, functionName);
		}

		// SendMessage(functionName) `time` seconds after the bool `boolName` is set.
		public void AddEvent(string boolName, float time, string functionName)
		{
			boolNames.Add(boolName);
			boolTimes.Add(time);
			boolFunctions.Add(functionName);
		}

		void OnEnable() { Restart(); }

		void Restart()
		{
			clock = 0f;
			fired = 0;
		}

		internal void Tick(float dt)
		{
			foreach (int i in new List<int>(boolClocks.Keys))
			{
				boolClocks[i] += dt * speed;
				if (boolClocks[i] < boolTimes[i]) continue;
				boolClocks.Remove(i);
				go.SendMessage(boolFunctions[i], null, SendMessageOptions.DontRequireReceiver);
			}
			if (fired >= eventTimes.Count) return;
			clock += dt * speed;
			while (fired < eventTimes.Count && eventTimes[fired] <= clock && live)
				go.SendMessage(eventNames[fired++], null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
