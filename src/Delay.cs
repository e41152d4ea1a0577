using UnityEngine;

[AddComponentMenu("Gameplay/Event Delay")]
public partial class Delay : Dispatcher
{
	public TimeCategory timeType;       // Timer category; defaults to Game time
	public float delaySeconds;          // Time, in seconds, to delay the event
	
	new public event Callback onDelayed;
	
	/// <summary>
	/// Each call adds two handlers, so calling it twice for one dispatcher doubles both. The cancel
	/// handler was added first, so it runs before the delayed signal.
	/// </summary>
	public void Wait(Dispatcher other)
	{
		// Enable triggering
		other.onSignaled += CancelPendingEvents;
		// Skipped while inactive, because a coroutine cannot be started on an inactive object.
		other.onSignaled += _ => { if(gameObject.activeInHierarchy)  {StartCoroutine(DoSignal(other)); }}; // postpone until after
	}

	/// <summary>
	/// Removes the delayed signals still waiting on onDelayed (this Delay's own entries); subscribers stay.
	/// </summary>
	public void CancelPendingEvents(Dispatcher other)
	{
		// This function may be called before anything subscribed, so we defensively check for null
		if(onDelayed != null)
		{
			System.Delegate[] delegates = onDelayed.GetInvocationList();
			foreach(var d in delegates) {
				if(d != null && d.Target == (object)this) {
					onDelayed -= (Callback)d;
				}
			}
		}
	}
}
