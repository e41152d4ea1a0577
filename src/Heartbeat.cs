using UnityEngine;

[AddComponentMenu("Gameplay/Event Heartbeat")]
public class Heartbeat : Dispatcher
{
	public float periodSeconds;             // Period in seconds between each firing of the event
	public float initialElapsedSeconds;     // Time of the first firing of the event (default is Period)
	
	float mTimer = 0;

	new public event Callback onHearbeat;
	
	/// <summary>
	/// Setting enabled to false stops Update, and with it the countdown.
	/// </summary>
	public void Enable(Dispatcher sender)
	{
		enabled = true;
	}
	
	public void Disable(Dispatcher sender)
	{
		enabled = false;
	}
	
	// Use this for initialization
	void Start()
	{
		// Pre-compute our timer
		mTimer = initialElapsedSeconds == 0.0f ? (periodSeconds * TimeCategoryHack.Scale(TimeCategory.Game)) : initialElapsedSeconds;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Fire our heartbeat once our accumulated timer meets our synchronization offset time
		mTimer -= Time.deltaTime;
		if(mTimer <= 0.0f)
		{
			// Reset instead of carrying the overshoot over, so each period runs slightly long.
			mTimer = periodSeconds * TimeCategoryHack.Scale(TimeCategory.Game); // restart clock
			if(onHearbeat != null) onHearbeat(this);
		}
	}
}
