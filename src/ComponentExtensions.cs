using System;
using UnityEngine;

/// <summary>
/// Component lookups that callers never check for null: a missing component throws at once.
/// </summary>
public static class ComponentExtensions
{
    public static T GetRequiredComponent<T>(this Component component) where T : Component
    {
        var result = component.GetComponent<T>();

        if (result == null)
            throw new InvalidOperationException(component.name + " requires a " + typeof(T).Name + " component");

        return result;
    }

    /// <summary>
    /// Searches this object and its children, inactive ones included.
    /// </summary>
    public static T GetRequiredComponentInChildren<T>(this Component component) where T : Component
    {
        var result = component.GetComponentInChildren<T>(true);

        if (result == null)
            throw new InvalidOperationException(component.name + " requires a " + typeof(T).Name + " component in its children");

        return result;
    }
}
