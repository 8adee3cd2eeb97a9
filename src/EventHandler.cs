using System;
using System.Collections.Generic;
using UnityEngine;
using DevGameArchitecture;

/// <summary>
/// Game-wide events. Kept in the global namespace so it is found before System.EventHandler.
/// </summary>
public static class EventHandler
{
    public static readonly GameEvent OnLevelFail = new GameEvent();
    public static readonly GameEvent OnLevelComplete = new GameEvent();
    public static readonly GameEvent OnEnemyDead = new GameEvent();
    public static readonly GameEvent OnPartsPurchased = new GameEvent();
    public static readonly GameEvent<NonConsumableWeaponTypes> OnWeaponKill = new GameEvent<NonConsumableWeaponTypes>();
    public static readonly GameEvent<Camera> OnCameraChange = new GameEvent<Camera>();
    public static readonly GameEvent<GameObject> OnPlayerTransform = new GameEvent<GameObject>();
    public static readonly GameEvent<int> OnWeaponBuild = new GameEvent<int>();
    public static readonly GameEvent<int> OnBoostPurchased = new GameEvent<int>();
}

/// <summary>
/// An event without an argument. Send calls each listener in the order added; a listener added
/// twice is called twice. Send works on a copy, so listeners may add or remove during it.
/// </summary>
public class GameEvent
{
    private readonly List<Action> listeners = new List<Action>();

    public void AddListener(Action listener)
    {
        if (listener != null)
        {
            listeners.Add(listener);
        }
    }

    public void RemoveListener(Action listener)
    {
        listeners.Remove(listener);
    }

    public void Send()
    {
        foreach (Action listener in listeners.ToArray())
        {
            listener();
        }
    }
}

/// <summary>
/// An event with one argument, passed to every listener. Same rules as GameEvent.
/// </summary>
public class GameEvent<T>
{
    private readonly List<Action<T>> listeners = new List<Action<T>>();

    public void AddListener(Action<T> listener)
    {
        if (listener != null)
        {
            listeners.Add(listener);
        }
    }

    public void RemoveListener(Action<T> listener)
    {
        listeners.Remove(listener);
    }

    public void Send(T value)
    {
        foreach (Action<T> listener in listeners.ToArray())
        {
            listener(value);
        }
    }
}
