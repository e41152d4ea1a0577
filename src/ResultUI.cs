/*
 * Drives the end-of-level result menu. Start stores the instance and launches the Flow coroutine.
 * The Result class holds one run's figures for gears, time, completion stars and score.
 * HideUnneeded trims the menu's star layers to the sprites chosen for that result.
 */
using UnityEngine;

public partial class ResultUI : Dispatcher {

	public Anim resultPrefab = null;

	public AudioSource transitionIn = null;
	public AudioSource transitionOut = null;
	public AudioSource starSound1 = null;
	public AudioSource starSound2 = null;
	public AudioSource starSound3 = null;
	public AudioSource ribbonSound = null;

	public AudioClip music = null;
	public GameObject confettiPrefab = null;
	public bool forceHideResultScreen = false;

	static ResultUI mInst = null;
	private Anim mResultMenu = null;
	private bool mShowPurchaseDialog = false;
	private bool cancelPlayMusic = false;

	class Result {		
		public int gearCount,
			gearMaxCount;
		public bool isNewGearRecord;
		public int gearStars,
			gearMaxStars,
			gearGainedStars,
			gearRecordStars;

		public float playTime;
		public int goalTime;
		public bool isNewTimeRecord;
		public int timeStars,
			timeMaxStars,
			timeGainedStars,
			timeRecordStars;

		public int completionGainedStars;
		public bool isPerfect;
		
		public int score, highScore;
		
		public int currentStars;
	}

	/// <summary>
	/// Star layers are matched by name prefix. A time or gear star stays visible only if its sprite
	/// appears in the matching array, so a timeStar array holding two sprites leaves just those two
	/// time stars shown. With forceHideResultScreen set, every star layer is hidden, and each other
	/// layer calls HideAnim on the whole menu.
	/// </summary>
	void HideUnneeded(Result res, Sprite[] gearStar, Sprite[] timeStar)
	{
		foreach (AnimLayer layer in mResultMenu.LayerOrderCopy)
		{
			bool isTimeStar = layer.name.StartsWith(AC.Path["RESULT_TIME_STAR"]);
			bool isGearStar = layer.name.StartsWith(AC.Path["RESULT_GEARS_STAR"]);
			
			if (forceHideResultScreen)
			{
				if (isTimeStar || isGearStar)
					layer.visible = false;
				else
					mResultMenu.HideAnim();
			}
			
			if (isTimeStar && System.Array.IndexOf(timeStar, layer.sprite) < 0)
				layer.visible = false;
			if (isGearStar && System.Array.IndexOf(gearStar, layer.sprite) < 0)
				layer.visible = false;
		}
	}

	void Start()
	{
		mInst = this;

		StartCoroutine(Flow());
	}
}
