using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event bus keyed by message name (Consts.MessageConsts). Listeners of one name share its
/// argument types; a broadcast reaches every listener added under that name with those types. A
/// broadcast nobody listens to and the removal of a listener that is not there do nothing.
/// Cleanup, run by MessengerHelper on each level load, drops every listener.
/// </summary>
public static class Messenger
{
	static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	static MessengerHelper helper;

	static void Add(string eventType, Delegate handler)
	{
		// The helper lives on a kept object; it is made again if a reset destroyed it.
		if (helper == null)
			helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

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

	static T Get<T>(string eventType) where T : class
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		return d as T;
	}

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		Callback callback = Get<Callback>(eventType);
		if (callback != null)
			callback();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Callback<T> callback = Get<Callback<T>>(eventType);
		if (callback != null)
			callback(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		Callback<T, U> callback = Get<Callback<T, U>>(eventType);
		if (callback != null)
			callback(arg1, arg2);
	}

	public static void Cleanup()
	{
		eventTable.Clear();
	}
}
