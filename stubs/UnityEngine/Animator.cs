// Stand-in for the Unity engine (UnityEngine): Animator, keeping its bools, state and speed. Nothing is animated; the events
// that only an animation clip would call are registered with AddEvent and sent by Host.Step in (scaled) time.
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

		public void SetBool(string name, bool value) { bools[name] = value; }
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

		void OnEnable() { Restart(); }

		void Restart()
		{
			clock = 0f;
			fired = 0;
		}

		internal void Tick(float dt)
		{
			if (fired >= eventTimes.Count) return;
			clock += dt * speed;
			while (fired < eventTimes.Count && eventTimes[fired] <= clock && live)
				go.SendMessage(eventNames[fired++], null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
