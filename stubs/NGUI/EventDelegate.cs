// Stand-in for NGUI: EventDelegate, a callback kept in a list (UIButton.onClick, UIToggle.onChange, UITweener.onFinished ...).
// It holds a C# callback, or a target and a method name invoked by reflection (with Parameters if the method takes any);
// a callback on a MonoBehaviour's own method is kept as target + name too, so that a cloned prefab's list calls the clone.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// A value for one argument of the method: a plain value, an object, or a field/property of an object read at call time.
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		public object value;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object value) { this.value = value; }

		public object Get()
		{
			if (obj == null) return value;
			if (string.IsNullOrEmpty(field)) return obj;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = obj.GetType().GetProperty(field, flags);
			if (p != null) return p.GetValue(obj);
			FieldInfo f = obj.GetType().GetField(field, flags);
			return f != null ? f.GetValue(obj) : null;
		}
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	public bool oneShot;
	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
		MonoBehaviour mb = call != null ? call.Target as MonoBehaviour : null;
		if (mb != null && !call.Method.Name.Contains("<"))
		{
			target = mb;
			methodName = call.Method.Name;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName, params Parameter[] parameters)
	{
		this.target = target;
		this.methodName = methodName;
		this.parameters = parameters;
	}

	public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

	public bool Execute()
	{
		if (mCallback != null)
		{
			// A callback whose MonoBehaviour is destroyed is not run.
			if (mCallback.Target is MonoBehaviour && (MonoBehaviour)mCallback.Target == null) return false;
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		int count = parameters != null ? parameters.Length : 0;
		MethodInfo m = null;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (mi.Name != methodName) continue;
				if (mi.GetParameters().Length == count) { m = mi; break; }
				if (m == null) m = mi;
			}
			if (m != null && m.GetParameters().Length == count) break;
		}
		if (m == null)
		{
			Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
			return false;
		}
		ParameterInfo[] pi = m.GetParameters();
		object[] args = new object[pi.Length];
		for (int i = 0; i < pi.Length; i++)
		{
			object v = i < count && parameters[i] != null ? parameters[i].Get() : null;
			args[i] = v ?? (pi[i].ParameterType.IsValueType ? Activator.CreateInstance(pi[i].ParameterType) : null);
		}
		m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	bool Same(Callback call)
	{
		return mCallback != null && mCallback.Equals(call);
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate d in list)
			if (d != null && d.isValid) return true;
		return false;
	}

	// Runs each delegate of the list; one-shot delegates are removed once run. The list may change while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate d = list[i];
			if (d != null)
			{
				d.Execute();
				if (i >= list.Count) break;
				if (list[i] != d) continue;
				if (d.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	// A callback already in the list is not added twice.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Same(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null && ev != null && !list.Contains(ev)) list.Add(ev);
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		if (callback != null) list.Add(new EventDelegate(callback));
	}
}
