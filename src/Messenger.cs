/*
 * Keeps a list of handlers for each event name, stored as plain Delegates, so one name can hold
 * handlers of any shape. A dispatch calls only the handlers whose Action type matches its own
 * arguments. Cleanup empties every list; Loading calls it before each scene load, so every scene
 * must register its listeners again.
 */
using System;
using System.Collections.Generic;

/// <summary>String-keyed event bus between steps, UI and indicators.</summary>
public static class Messenger
{
    static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    static void Add(string ev, Delegate handler)
    {
        // Duplicates are allowed, so a handler added twice runs twice, and each Remove takes away
        // only one copy.
        if (!listeners.TryGetValue(ev, out var list)) listeners[ev] = list = new List<Delegate>();
        list.Add(handler);
    }

    static void Remove(string ev, Delegate handler)
    {
        if (listeners.TryGetValue(ev, out var list)) list.Remove(handler);
    }

    public static void AddListener(string ev, Action handler) { Add(ev, handler); }
    public static void AddListener<T>(string ev, Action<T> handler) { Add(ev, handler); }
    public static void AddListener<T1, T2>(string ev, Action<T1, T2> handler) { Add(ev, handler); }
    public static void RemoveListener(string ev, Action handler) { Remove(ev, handler); }
    public static void RemoveListener<T>(string ev, Action<T> handler) { Remove(ev, handler); }
    public static void RemoveListener<T1, T2>(string ev, Action<T1, T2> handler) { Remove(ev, handler); }

    /// <summary>
    /// A handler of another signature under the same name fails the as-cast and is skipped without
    /// an error.
    /// </summary>
    public static void DispatchEvent(string ev) { Dispatch(ev, h => (h as Action)?.Invoke()); }
    public static void DispatchEvent<T>(string ev, T arg) { Dispatch(ev, h => (h as Action<T>)?.Invoke(arg)); }
    public static void DispatchEvent<T1, T2>(string ev, T1 arg1, T2 arg2) { Dispatch(ev, h => (h as Action<T1, T2>)?.Invoke(arg1, arg2)); }

    // Handlers added during a dispatch wait for the next one; handlers removed during it are skipped.
    static void Dispatch(string ev, Action<Delegate> call)
    {
        if (!listeners.TryGetValue(ev, out var list)) return;
        foreach (var handler in list.ToArray())
        {
            if (list.Contains(handler)) call(handler);
        }
    }

    public static void Cleanup()
    {
        // This drops every registration at once, including those of objects that are still alive.
        listeners.Clear();
    }
}
