using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// How a broadcast treats an event nobody listens to.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}

/// <summary>
/// Event table shared by every Messenger: one combined delegate per event name.
/// </summary>
static internal class MessengerInternal
{
    static readonly Dictionary<string, Delegate> eventTable_ = new Dictionary<string, Delegate>();

    // Broadcasts without listeners happen in normal play, e.g. "UpdateCrystal" with the shop closed.
    static public readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    static public void AddListener(string eventType, Delegate callback)
    {
        Delegate d;
        eventTable_.TryGetValue(eventType, out d);
        // Combining delegates of different types throws, so an event keeps one signature.
        eventTable_[eventType] = Delegate.Combine(d, callback);
    }

    static public void RemoveListener(string eventType, Delegate handler)
    {
        Delegate d;
        if (eventTable_.TryGetValue(eventType, out d))
        {
            d = Delegate.Remove(d, handler);
            if (d == null)
            {
                eventTable_.Remove(eventType);
            }
            else
            {
                eventTable_[eventType] = d;
            }
        }
    }

    static public T[] GetInvocationList<T>(string eventType)
    {
        Delegate d;
        if (eventTable_.TryGetValue(eventType, out d))
        {
            return d.GetInvocationList().Cast<T>().ToArray();
        }
        return new T[0];
    }

    static public void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable_.ContainsKey(eventType))
        {
            throw new InvalidOperationException(string.Format("Broadcasting message {0} but no listener found.", eventType));
        }
    }
}
