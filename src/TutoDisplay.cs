using UnityEngine;

// The tutorial prompts; the hammer prompt plays its "none" or "over" track.
public class TutoDisplay : MonoBehaviour
{
	public Anim hammerPrompt;

	static TutoDisplay sInst;

	void Awake()
	{
		sInst = this;
	}

	public static void HammerPromptNone()
	{
		sInst.hammerPrompt.GetState("none").PlayA();
	}

	public static void HammerPromptOver()
	{
		sInst.hammerPrompt.GetState("over").PlayA();
	}
}
