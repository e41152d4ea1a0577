using UnityEngine;

// Game-side helpers on GameObject.
public static class GameObjectExtension
{
    /// <summary>
    /// The first component on go that implements T, or null.
    /// </summary>
    public static T GetInterface<T>(this GameObject go) where T : class
    {
        foreach (var component in go.GetComponents<Component>())
        {
            var found = component as T;
            if (found != null) return found;
        }
        return null;
    }

    public static Transform ExtractChildWithName(this GameObject go, string name)
    {
        return go.transform.ExtractChildWithName(name);
    }
}
