using System.Collections;
using UnityEngine;

// Delay's timing: each signal leaves a pending entry on onDelayed that fires after the delay.
public partial class Delay
{
	IEnumerator DoSignal(Dispatcher other)
	{
		var pending = new Callback(SendDelayed);
		onDelayed += pending;
		yield return new WaitForSeconds(delaySeconds * TimeCategoryHack.Scale(timeType));
		if (onDelayed != null && System.Array.Exists(onDelayed.GetInvocationList(), d => ReferenceEquals(d, pending)))
		{
			onDelayed -= pending;
			pending(this);
		}
	}

	void SendDelayed(Dispatcher sender)
	{
		SendDispatcherMessage(sender, "onDelayed");
	}
}
