/*
 * Provides a string-keyed publish/subscribe bus whose static classes differ only in how many
 * arguments handlers take. Every method forwards registration and removal to MessengerInternal.
 * Every broadcast first calls MessengerInternal.OnBroadcasting with the mode, then asks for the
 * event's listeners as the delegate type that matches the argument count, and invokes them in the
 * order returned. Handlers that return a value are registered as Func delegates and are reached
 * through the Broadcast overloads that take a returnCall, which receives each handler's result in
 * turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591

/// <summary>
/// Messenger: Central class
/// </summary>
public static class Messenger
{
    /// <summary>
    /// Adds a listener for the given event.
    /// </summary>
    public static void AddListener(string eventType, Action handler)
    {
        // Forwards the plain Action as is; this layer makes no checks of its own.
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Registers the handler in its Func form, the form the returnCall overloads of Broadcast ask
    /// for.
    /// </summary>
    public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    /// <summary>
    /// Removes a listener.
    /// </summary>
    public static void RemoveListener(string eventType, Action handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    /// <summary>
    /// Broadcasts the event with default mode
    /// </summary>
    public static void Broadcast(string eventType)
    {
        // Uses MessengerInternal.DEFAULT_MODE; callers that need another mode call the
        // two-argument overload.
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
    {
        Broadcast<TReturn>(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    /// <summary>
    /// Broadcast the event with given mode
    /// </summary>
    public static void Broadcast(string eventType, MessengerMode mode)
    {
        // OnBroadcasting runs before the listener lookup and unconditionally, so whatever it does
        // with the mode happens even for an event without listeners.
        MessengerInternal.OnBroadcasting(eventType, mode);

        // Asks for the parameterless Action form of the event's listeners.
        var dels = MessengerInternal.GetInvocationList<Action>(eventType);

        foreach (Action del in dels)
        {
            // Handlers run synchronously on the caller's thread, one after another, and an
            // exception from one stops the ones after it.
            del();
        }
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        IEnumerable<Func<TReturn>> dels = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType);

        // Select is lazy, so each handler runs just before returnCall gets its result: handler 1,
        // returnCall(r1), handler 2, returnCall(r2), and so on.
        foreach (TReturn returnVal in dels.Select(del => del()))
        {
            returnCall(returnVal);
        }
    }
}

/// <summary>
/// Messenger<T>: 1 argument
/// </summary>
public static class Messenger<T>
{
    /// <summary>
    /// Uses the same forwarding as the parameterless class, with handlers that take one argument of
    /// type T.
    /// </summary>
    public static void AddListener(string eventType, Action<T> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall)
    {
        Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        // Looks listeners up as Action<T>, matching this class's argument count.
        var del = MessengerInternal.GetInvocationList<Action<T>>(eventType);

        foreach (Action<T> func in del)
        {
            // The same arg1 goes to every handler, so a reference-type argument changed by one
            // handler reaches the next one changed.
            func(arg1);
        }
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        IEnumerable<Func<T, TReturn>> dels = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType);

        // As in the parameterless form, handler calls and returnCall calls alternate because
        // Select evaluates lazily, and each handler gets arg1.
        foreach (TReturn returnVal in dels.Select(del => del(arg1)))
        {
            returnCall(returnVal);
        }
    }
}

/// <summary>
/// Messenger<T, U>: 2 Arguments
/// </summary>
public static class Messenger<T, U>
{
    /// <summary>
    /// Two-argument variant: forwarding and lookup follow the one-argument class, using
    /// Action&lt;T, U&gt; and Func&lt;T, U, TReturn&gt;.
    /// </summary>
    public static void AddListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall)
    {
        Broadcast<TReturn>(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var dels = MessengerInternal.GetInvocationList<Action<T, U>>(eventType);

        foreach (Action<T, U> func in dels)
        {
            // Both arguments are passed unchanged to each handler in list order.
            func(arg1, arg2);
        }
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var dels = MessengerInternal.GetInvocationList<Func<T, U, TReturn>>(eventType);

        // Each handler's result goes to returnCall before the next handler is called.
        foreach (TReturn returnVal in dels.Select(del => del(arg1, arg2)))
        {
            returnCall(returnVal);
        }
    }
}

/// <summary>
/// Messenger<T, U, V>: 3 Arguments
/// </summary>
public static class Messenger<T, U, V>
{
    /// <summary>
    /// Three-argument variant, with the same flow as the classes above.
    /// </summary>
    public static void AddListener(string eventType, Action<T, U, V> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<T, U, V, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T, U, V> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<T, U, V, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall)
    {
        Broadcast<TReturn>(eventType, arg1, arg2, arg3, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var dels = MessengerInternal.GetInvocationList<Action<T, U, V>>(eventType);

        foreach (Action<T, U, V> func in dels)
        {
            // Invocation stops at the first handler that throws, as nothing here catches
            // exceptions.
            func(arg1, arg2, arg3);
        }
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var dels = MessengerInternal.GetInvocationList<Func<T, U, V, TReturn>>(eventType);

        foreach (TReturn returnVal in dels.Select(del => del(arg1, arg2, arg3)))
        {
            // returnCall runs once per Func handler, interleaved with the handler calls.
            returnCall(returnVal);
        }
    }
}

#pragma warning restore 1591
