/*
 * Static event bus keyed by name. Handlers join either as Action delegates through Register or
 * through Handler attributes found by RegisterAll. Invoke then calls every handler of that name by
 * reflection with the given arguments. Each handler target is treated as a MonoBehaviour:
 * destroyed targets are dropped during Invoke, and inactive ones are skipped unless registered
 * with playThenDisabled. The Events enum overloads forward their ToString name.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class Messenger
{
	public static bool debug = false;

	private static readonly Dictionary<string, GameEvent> eventsDictionary = new Dictionary<string, GameEvent>();
    private static BindingFlags bingingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

	/// <summary>
	/// The event entry is created on first registration. The delegate is split into target and
	/// method, so Unregister must pass the same target and method to match.
	/// </summary>
	public static void Register(string eventName, Action action, bool playThenDisabled = false)
	{
		if (!eventsDictionary.ContainsKey(eventName))
		{
			GameEvent ev = new GameEvent()
			{
				eventName = eventName
			};

			eventsDictionary.Add(eventName, ev);
		}

        var e = eventsDictionary[eventName];

        e.RegisterHandler(action.Target, action.Method, playThenDisabled);
	}

	public static void Register(Events eventName, Action action, bool playThenDisabled = false)
	{
		Register(eventName.ToString(), action, playThenDisabled);
	}

    public static void Unregister(string eventName, Action action)
	{
        if (!eventsDictionary.ContainsKey(eventName))
            return;

        var e = eventsDictionary[eventName];

        e.UnregiserHandler(action.Target, action.Method);
	}

    public static void Unregister(Events eventName, Action action)
	{
        Unregister(eventName.ToString(), action);
	}

	/// <summary>
	/// A name with no registered handlers is ignored without error; debug only adds a log line.
	/// </summary>
	public static void Invoke(string eventName, params object[] args)
	{
		if (debug)
			Debug.Log("Messenger: " + eventName);

		if (!eventsDictionary.ContainsKey(eventName))
			return;

		var e = eventsDictionary[eventName];

		e.Invoke(args);
	}

	public static void Invoke(Events eventName, params object[] args)
	{
		Invoke(eventName.ToString(), args);
	}

	/// <summary>
	/// Scans the public and non-public instance and static methods of the handler's type. Each
	/// Handler attribute on a method subscribes it to that event, so one method may listen to
	/// several events.
	/// </summary>
	public static void RegisterAll(object handler)
    {
        var methods = handler.GetType().GetMethods(bingingFlags);
        foreach(var method in methods)
        {
            var attributes = method.GetCustomAttributes(typeof(Handler), true);

            if (attributes.Length == 0)
                continue;

            foreach (var atr in attributes)
            {
                var a = (Handler)atr;
                var eventName = a.EventName;

                if (!eventsDictionary.ContainsKey(eventName))
                {
                    GameEvent ev = new GameEvent()
                    {
                        eventName = eventName
                    };

                    eventsDictionary.Add(eventName, ev);
                }

                var e = eventsDictionary[eventName];
                e.RegisterHandler(handler, method, a.PlayThenDisabled);
            }
        }
    }


	private class GameEvent
	{
        private class EventHandlerData
        {
            public bool playThenDisabled;
            public object handle;
            public MethodInfo method;
        }

        private readonly List<EventHandlerData> eventHandlers = new List<EventHandlerData>();

		public string eventName;

		public void Invoke(object[] args)
		{
			for (int i = 0; i < eventHandlers.Count; i++)
			{
				EventHandlerData data = eventHandlers[i];
				// The cast requires every target to be a MonoBehaviour.
				MonoBehaviour mono = (MonoBehaviour)data.handle;

				// Equals(null) catches Unity objects that are destroyed but still referenced.
				// Those are removed, and i is stepped back so the next entry is not skipped.
				if (mono != null && !mono.Equals(null))
				{
					// activeSelf checks only the object's own flag, not those of its parents.
					if (mono.gameObject.activeSelf || data.playThenDisabled)
					{
						MethodInfo method = data.method;

						ParameterInfo[] infos = method.GetParameters();

						// Only the argument count is compared. On a mismatch an error is logged
						// and the loop stops, so later handlers are not called for this invoke.
						if (args.Length != infos.Length)
						{
							Debug.LogError("Type mismatch! Event: "
										   + eventName + " Handler: "
										   + data.handle + " GameObject Listener: " + mono.name);
							break;
						}

						method.Invoke(data.handle, args);
					}
				}
				else
				{
					eventHandlers.Remove(eventHandlers[i]);
					i--;
				}
			}
		}

        /// <summary>
        /// A target-and-method pair already present is ignored, so its original playThenDisabled
        /// flag stays.
        /// </summary>
        public void RegisterHandler(object handler, MethodInfo method, bool playThenDisabled = false)
        {
            foreach(var item in eventHandlers)
            {
                if (item.handle == handler && item.method == method)
                    return;
            }

            EventHandlerData data = new EventHandlerData
            {
                handle = handler,
                method = method,
                playThenDisabled = playThenDisabled
            };

            eventHandlers.Add(data);
        }

        public void UnregiserHandler(object handler, MethodInfo method)
        {
            foreach (var item in eventHandlers)
            {
                if (item.handle == handler && item.method == method)
                {
                    eventHandlers.Remove(item);
                    return;
                }
            }
        }
	}


    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class Handler : Attribute
    {
        public Handler(string eventName, bool playThenDisabled = false)
        {
            EventName = eventName;
            PlayThenDisabled = playThenDisabled;
        }

        public Handler(Events eventName, bool playThenDisabled = false)
        {
            EventName = eventName.ToString();
            PlayThenDisabled = playThenDisabled;
        }

        public string EventName { get; set; }
        public bool PlayThenDisabled { get; set; }
    }
}
