using UnityEngine;

// How signals and dispatchers reach a game object's script: the script's type, and running a named action.
public static class DynamicActor
{
    /// <summary>
    /// The type of the first script on go that is not a Signal.
    /// </summary>
    public static System.Type Type(GameObject go)
    {
        foreach (var behaviour in go.GetComponents<MonoBehaviour>())
            if (!(behaviour is Signal)) return behaviour.GetType();
        return null;
    }

    public static void Actuate(this IDynamicActor actor, string action, Dispatcher sender)
    {
        actor.DoAction(sender, action);
    }
}
