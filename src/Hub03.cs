/*
 * Unity component with an empty Dispatcher handler and a Main coroutine that ends at once.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class Hub03 : MonoBehaviour
{
	public virtual void SomeAction(Dispatcher sender)
	{
	}
	public virtual IEnumerator Main()
	{
		yield break;
	}
}
