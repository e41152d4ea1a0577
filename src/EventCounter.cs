/// <summary>
/// Counts Increment calls and sends onCounted when the tally reaches count; Reset starts over at
/// zero.
/// </summary>
public class EventCounter : Dispatcher
{
	public int count;
	int mCount = 0;

	new public event Callback onCounted;

	public void Reset(Dispatcher sender)
	{
		// Reset event counter
		mCount = 0;
	}

	public void Increment(Dispatcher sender)
	{
		mCount ++;
		if(mCount == count)
		{
			SendDispatcherMessage(sender, "onCounted");
		}
	}
}
