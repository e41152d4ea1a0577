/*
 * Destroys or deactivates its target on dispatcher calls; in the editor, draws a red line to it
 * when a Dispatcher shares this object.
 */
using UnityEngine;

[AddComponentMenu("Gameplay/Destructor")]
public class Destructor : MonoBehaviour
{
	public GameObject target = null; // GameObject to destroy

	// Use this for initialization
	void Start()
	{
		assert.AreNotEqual(target, null, "Invalid parameters");
	}
	
	public void DestroyTarget(Dispatcher d)
	{
		// DestroyImmediate removes the target at once rather than at the end of the frame.
		DestroyImmediate(target);
	}

	public void DeactivateTarget(Dispatcher d)
	{
		target.SetActive(false);
	}

	
	void OnDrawGizmos()
	{
		if((target != null) && (GetComponent<Dispatcher>() != null))
		{
			Gizmos.color = new Color(1.0f, 0.2f, 0.2f, 1.0f);
			Gizmos.DrawLine(transform.position, target.transform.position);
		}
	}
}
