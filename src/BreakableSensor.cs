/// <summary>
/// Sends any BreakerHook entering this trigger to the owning Breakable.
/// </summary>
public class BreakableSensor : Trigger<BreakerHook>
{
	Breakable mBreakable = null; // our owner instance
	
	// Initialization relies on Breakable in GameObject hierarchy
	public void Initialize(Breakable breakable)
	{
		mBreakable = breakable;
	}

	/// <summary>
	/// Initialize must have run first, since mBreakable is null until then.
	/// </summary>
	protected override void OnEnter(BreakerHook breaker)
	{
		// Break when sensor enters a breaker hook component.
		mBreakable.OnBreak();
	}
}
