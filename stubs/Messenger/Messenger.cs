// Stand-in for the Advanced C# Messenger (Unity community wiki script): a static event bus keyed by event name.
// Listeners of one event share one signature; broadcasting an event nobody listens to does nothing.
using System;
using System.Collections.Generic;

public static class Messenger
{
	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	/// <summary>
	/// A handler whose signature differs from the event's makes Delegate.Combine throw
	/// ArgumentException; the Messenger throws its own ListenerException instead.
	/// </summary>
	static void Add(string eventType, Delegate handler)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	/// <summary>
	/// Removing a listener from an unknown event does nothing here, whereas the Messenger throws
	/// ListenerException.
	/// </summary>
	static void Remove(string eventType, Delegate handler)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
			return;
		d = Delegate.Remove(d, handler);
		if (d == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = d;
	}

	static Delegate Get(string eventType)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		return d;
	}

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Callback)d)();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Callback<T>)d)(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Callback<T, U>)d)(arg1, arg2);
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		Delegate d = Get(eventType);
		if (d != null) ((Callback<T, U, V>)d)(arg1, arg2, arg3);
	}
}
