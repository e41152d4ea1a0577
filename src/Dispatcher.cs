/*
 * Wires each serialized default event to its target's IDynamicActor at Awake, so raising the event
 * name calls Actuate with the stored action name and the sender.
 */
using UnityEngine;

public partial class Dispatcher : MonoBehaviour
{
    public delegate void Callback(Dispatcher sender);

    [System.Serializable]
    public class Event
    {
        public string name;
        public GameObject target;
        public string actionName;
    }

    public Event[] defaultEvents;
	
    protected virtual void Awake()
    {
		if (defaultEvents != null) {
	        foreach (var e in defaultEvents)
	        {
		        var actor = e.target.GetInterface<IDynamicActor>();
		        // Copied into locals so each lambda keeps its own actor and action.
		        var action = e.actionName;
		        Subscribe(e.name, (Dispatcher sender) => actor.Actuate(action, sender));
	        }
		}
		else {
			Debug.LogWarning("Somehow failed to initialize default action event table.", gameObject);
		}
    }
}
