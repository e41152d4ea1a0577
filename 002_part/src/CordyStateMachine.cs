// Enters the robot's controller for a state.
public class CordyStateMachine
{
	Cordy mCordy;

	public CordyStateMachine(Cordy cordy)
	{
		mCordy = cordy;
	}

	public void EnterState(Cordy.State state)
	{
		switch (state)
		{
		case Cordy.State.Walk:
			mCordy.SetController(mCordy.cordyWalk);
			break;
		}
	}
}
