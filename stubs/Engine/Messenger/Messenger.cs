// Stand-in for the Messenger event system the scripts use: a list of listeners per message name.
// A Broadcast that requires a listener and finds none throws.
using System;
using System.Collections.Generic;

public delegate void Callback();

public enum MessengerMode { DONT_REQUIRE_LISTENER, REQUIRE_LISTENER }

public class BroadcastException : Exception
{
	public BroadcastException(string msg) : base(msg) { }
}

public static class Messenger
{
	static readonly Dictionary<string, List<Callback>> listeners = new Dictionary<string, List<Callback>>();

	public static void AddListener(string eventType, Callback handler)
	{
		if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<Callback>();
		list.Add(handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		// A message with no list is ignored here, unlike the Messenger this imitates, which throws
		// when a listener is removed from a message it does not know.
		if (listeners.TryGetValue(eventType, out var list)) list.Remove(handler);
	}

	public static void Cleanup() { listeners.Clear(); }

	public static void Broadcast(string eventType) { Broadcast(eventType, MessengerMode.REQUIRE_LISTENER); }

	public static void Broadcast(string eventType, MessengerMode mode)
	{
		if (!listeners.TryGetValue(eventType, out var list) || list.Count == 0)
		{
			if (mode == MessengerMode.REQUIRE_LISTENER)
				throw new BroadcastException("Broadcasting message \"" + eventType + "\" but no listener found.");
			return;
		}
		foreach (var handler in list.ToArray()) handler();
	}
}
