using UnityEngine;

// Owns the in-game time slider and shows or hides it.
public class TimeController : MonoBehaviour
{
	public static TimeController Instance;

	public GameObject timeSlider;

	void Awake()
	{
		Instance = this;
	}

	public void SetTimeSlider(bool show)
	{
		timeSlider.SetActive(show);
	}
}
