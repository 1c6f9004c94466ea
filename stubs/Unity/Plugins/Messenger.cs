// Stand-in for the Messenger event helper: named events whose listeners are called at once, in order.
using System;
using System.Collections.Generic;
using System.Linq;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

static class MessengerTable
{
    static readonly Dictionary<string, List<Delegate>> table = new Dictionary<string, List<Delegate>>();

    internal static void Add(string name, Delegate d)
    {
        // The real Messenger throws when a listener's delegate type differs from those already on
        // the event. This stub accepts any type, and Listeners later skips the mismatched ones.
        if (!table.TryGetValue(name, out var list)) table[name] = list = new List<Delegate>();
        list.Add(d);
    }

    internal static void Remove(string name, Delegate d)
    {
        if (table.TryGetValue(name, out var list)) list.Remove(d);
    }

    /// <summary>The event's listeners of that type, forgetting those whose object was destroyed.</summary>
    internal static List<T> Listeners<T>(string name) where T : Delegate
    {
        if (!table.TryGetValue(name, out var list)) return new List<T>();
        list.RemoveAll(d => d.Target is UnityEngine.Object o && !o);
        return list.OfType<T>().ToList();
    }
}

public static class Messenger
{
    public static void AddListener(string name, Callback handler) => MessengerTable.Add(name, handler);
    public static void RemoveListener(string name, Callback handler) => MessengerTable.Remove(name, handler);
    public static void Broadcast(string name) { foreach (var h in MessengerTable.Listeners<Callback>(name)) h(); }
}

public static class Messenger<T>
{
    public static void AddListener(string name, Callback<T> handler) => MessengerTable.Add(name, handler);
    public static void RemoveListener(string name, Callback<T> handler) => MessengerTable.Remove(name, handler);
    public static void Broadcast(string name, T arg1) { foreach (var h in MessengerTable.Listeners<Callback<T>>(name)) h(arg1); }
}

public static class Messenger<T, U>
{
    public static void AddListener(string name, Callback<T, U> handler) => MessengerTable.Add(name, handler);
    public static void RemoveListener(string name, Callback<T, U> handler) => MessengerTable.Remove(name, handler);
    public static void Broadcast(string name, T arg1, U arg2) { foreach (var h in MessengerTable.Listeners<Callback<T, U>>(name)) h(arg1, arg2); }
}
