/*
 * Keeps one static instance, a root Transform and a list of Transforms used as a stack. Push and
 * Pop take a node, and Hide and MoveTo accept Dispatcher signals.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowFX : MonoBehaviour
{
	/// <summary>
	/// Static, so one value is shared by every ArrowFX in the scene.
	/// </summary>
	private static ArrowFX cInst;

	private Transform mRoot;

	private List<Transform> mStack;

	public void Hide(Dispatcher sender)
	{
	}

	public void MoveTo(Dispatcher sender)
	{
	}

	private void Start()
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	public void Hide()
	{
	}

	public void SetLocation(Vector3 p, Quaternion q)
	{
	}

	public void Push(Transform node)
	{
	}

	public void Pop(Transform node)
	{
	}

	private void Refresh()
	{
	}
}
