// Stand-in for the messenger plug-in: listeners by event name with 0 to 4 typed arguments.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void Callback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);

public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

// One table for every Messenger class, so a listener and a broadcast of different signatures meet and fail.
internal static class MessengerInternal
{
	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Delegate handler)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		if (d != null && d.GetType() != handler.GetType())
		{
			throw new InvalidOperationException(string.Format("Adding listener with signature {0} for event {1}, whose listeners have signature {2}", handler.GetType(), eventType, d.GetType()));
		}
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	public static void RemoveListener(string eventType, Delegate handler)
	{
		Delegate d;
		// Removing a listener from an event that has no entry just returns here, whereas the
		// plug-in throws for an event type it does not know.
		if (!eventTable.TryGetValue(eventType, out d))
		{
			return;
		}
		if (d.GetType() != handler.GetType())
		{
			throw new InvalidOperationException(string.Format("Removing listener with signature {0} for event {1}, whose listeners have signature {2}", handler.GetType(), eventType, d.GetType()));
		}
		d = Delegate.Remove(d, handler);
		if (d == null)
		{
			eventTable.Remove(eventType);
		}
		else
		{
			eventTable[eventType] = d;
		}
	}

	public static T GetListener<T>(string eventType, MessengerMode mode) where T : Delegate
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
		{
			if (mode == MessengerMode.REQUIRE_LISTENER)
			{
				throw new InvalidOperationException("Broadcasting event " + eventType + " but nobody listens");
			}
			return null;
		}
		T callback = d as T;
		if (callback == null)
		{
			throw new InvalidOperationException(string.Format("Broadcasting event {0} with signature {1}, whose listeners have signature {2}", eventType, typeof(T), d.GetType()));
		}
		return callback;
	}
}

public static class Messenger
{
	public static void AddListener(string eventType, Callback handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback callback = MessengerInternal.GetListener<Callback>(eventType, mode);
		if (callback != null)
		{
			callback();
		}
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback<T> callback = MessengerInternal.GetListener<Callback<T>>(eventType, mode);
		if (callback != null)
		{
			callback(arg1);
		}
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback<T, U> callback = MessengerInternal.GetListener<Callback<T, U>>(eventType, mode);
		if (callback != null)
		{
			callback(arg1, arg2);
		}
	}
}

public static class Messenger<T, U, V>
{
	public static void AddListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback<T, U, V> callback = MessengerInternal.GetListener<Callback<T, U, V>>(eventType, mode);
		if (callback != null)
		{
			callback(arg1, arg2, arg3);
		}
	}
}

public static class Messenger<T, U, V, W>
{
	public static void Broadcast(string eventType, T arg1, U arg2, V arg3, W arg4, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
	{
		Callback<T, U, V, W> callback = MessengerInternal.GetListener<Callback<T, U, V, W>>(eventType, mode);
		if (callback != null)
		{
			callback(arg1, arg2, arg3, arg4);
		}
	}
}
