using UnityEngine;

// Activates its object when a prop asks for it.
public class AutoActivator : MonoBehaviour
{
	public void PriActivate(GameObject by)
	{
		gameObject.SetActive(true);
	}
}
