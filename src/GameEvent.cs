/*
 * Wraps one to three values in a generic event object and delivers it to the listeners stored
 * under a string name. AddEventListener keeps each Action<E> under its name, DispatchEvent packs
 * its values into a GameEvent of matching arity, and Dispatch calls the listeners of that name
 * whose delegate casts to Action of that exact event type.
 */
using System;
using System.Collections.Generic;

public class GameEvent<T>
{
    public T data;
}

public class GameEvent<T1, T2>
{
    public T1 first;
    public T2 second;
}

public class GameEvent<T1, T2, T3>
{
    public T1 first;
    public T2 second;
    public T3 third;
}

/// <summary>
/// Listeners by event name; a dispatch reaches the listeners of that name that take the event's type.
/// </summary>
public class GameEventDispatcher
{
    /// <summary>
    /// Listeners are stored as plain Delegate so that one name can hold actions of different event
    /// types. An emptied list stays in the dictionary.
    /// </summary>
    private readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    public void AddEventListener<E>(string name, Action<E> listener)
    {
        if (!listeners.ContainsKey(name))
        {
            listeners[name] = new List<Delegate>();
        }
        // Nothing prevents duplicates: the same listener added twice is called twice per dispatch.
        listeners[name].Add(listener);
    }

    public void RemoveEventListener<E>(string name, Action<E> listener)
    {
        if (listeners.ContainsKey(name))
        {
            // List.Remove drops only the first equal delegate. A lambda must be the same delegate
            // instance, or target the same method and object, to match.
            listeners[name].Remove(listener);
        }
    }

    public void DispatchEvent<T>(string name, T data)
    {
        Dispatch(name, new GameEvent<T> { data = data });
    }

    public void DispatchEvent<T1, T2>(string name, T1 first, T2 second)
    {
        Dispatch(name, new GameEvent<T1, T2> { first = first, second = second });
    }

    public void DispatchEvent<T1, T2, T3>(string name, T1 first, T2 second, T3 third)
    {
        Dispatch(name, new GameEvent<T1, T2, T3> { first = first, second = second, third = third });
    }

    private void Dispatch<E>(string name, E evt)
    {
        if (!listeners.ContainsKey(name))
        {
            return;
        }
        // Iterating over a copy lets a listener add or remove listeners during the dispatch
        // without breaking the enumeration.
        foreach (Delegate listener in listeners[name].ToArray())
        {
            // A listener of another event type gives null and is skipped silently. For example,
            // DispatchEvent("hp", 5) builds a GameEvent<int>, which reaches an
            // Action<GameEvent<int>> but not an Action<GameEvent<float>>.
            Action<E> action = listener as Action<E>;
            if (action != null)
            {
                action(evt);
            }
        }
    }
}
