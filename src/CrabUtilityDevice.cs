using UnityEngine;

/// The crab's drive: turns its travel around and sends its body back the way it came.
public class CrabUtilityDevice : MonoBehaviour
{
	/// <summary>
	/// Reverses the crab's moving speed; the crab turns its model to the new sign itself.
	/// </summary>
	public void ReverseDirection()
	{
		var bot = GetComponentInParent<Crabot>();
		bot.SetSpeed(-bot.movingSpeed);
	}

	/// <summary>
	/// Sends the body back along the plane at its current speed.
	/// </summary>
	public void Reverse()
	{
		var bot = GetComponentInParent<Crabot>();
		bot.velocity = new Vector3(-bot.velocity.x, bot.velocity.y, bot.velocity.z);
	}
}
