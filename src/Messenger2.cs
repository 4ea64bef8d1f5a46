using System;
using System.Collections.Generic;

/// <summary>
/// Named events with one argument. Broadcast calls every handler added for the event; an event
/// with no handler is ignored.
/// </summary>
public static class Messenger2<T>
{
	private static Dictionary<string, Action<T>> _handlers = new Dictionary<string, Action<T>>();

	public static void AddListener( string eventType, Action<T> handler )
	{
		Action<T> current;
		_handlers.TryGetValue( eventType, out current );
		_handlers[eventType] = current + handler;
	}

	public static void RemoveListener( string eventType, Action<T> handler )
	{
		Action<T> current;
		if( _handlers.TryGetValue( eventType, out current ) )
		{
			_handlers[eventType] = current - handler;
		}
	}

	public static void Broadcast( string eventType, T arg )
	{
		Action<T> current;
		if( _handlers.TryGetValue( eventType, out current ) && current != null )
		{
			current( arg );
		}
	}
}
