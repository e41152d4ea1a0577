using UnityEngine;

// A modal dialog; while one is up the touch controls stay hidden.
public class DialogPopup : MonoBehaviour
{
	public static bool IsPopupActive()
	{
		return FindObjectOfType<DialogPopup>() != null;
	}
}
