// Enters the robot's controller for a state.
public class CordyStateMachine
{
	Cordy mCordy;

	public Cordy.State state { get; private set; }

	public CordyStateMachine(Cordy cordy)
	{
		mCordy = cordy;
	}

	public void EnterState(Cordy.State state)
	{
		var controller = SetState(state);
		if (controller != null)
		{
			mCordy.SetController(controller);
		}
	}

	/// <summary>
	/// Like EnterState, but the controller switch waits for the robot's next physics step.
	/// </summary>
	public void DeferEnterState(Cordy.State state)
	{
		var controller = SetState(state);
		if (controller != null)
		{
			mCordy.RequestController(controller, true);
		}
	}

	/// <summary>
	/// The controller that runs the state; Physics has none, the body moves on its own.
	/// </summary>
	ICordyController SetState(Cordy.State state)
	{
		this.state = state;
		switch (state)
		{
		case Cordy.State.Walk:
			return mCordy.cordyWalk;
		case Cordy.State.FreefallShot:
			return mCordy.freefall;
		default:
			return null;
		}
	}
}
