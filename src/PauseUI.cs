using UnityEngine;
using System;
using System.Collections;

public class PauseUI : MonoBehaviour
{
	public AudioSource transitionIn;
	public AudioSource transitionOut;
	public AudioSource pauseMenuSound;
	public AudioClip mapMusic;
	public string settingChanging;
	public IntroMovie moviePrefab;
	public Anim levelChooserPrefab;
	public Anim settingsPrefab;

	private string mFaceBook;
	private string mTwitter;
	private string mAlleren;
	private float mMarketVersion;
	private Func<IEnumerator> mStatus;
	private Func<IEnumerator> mQueued;
	private bool mPausing;
	private bool mQuitting;
	private bool mChoseLevel;
	private bool mIsRestoringPurchase;
	private IntroMovie mIntroMovie;
	private bool mMenuComplete;
	private LevelSelectView mView;

	private static bool mComingFromSettings;
	public static string restartConfirmed;

	static PauseUI sInst = null;

	void Awake()
	{
		// A later Awake on another PauseUI replaces the stored instance.
		sInst = this;
	}

	void Start()
	{
		// Start runs before the first Update, so mView is already set when Update forwards to it.
		mView = new LevelSelectView(Instantiate(levelChooserPrefab));
	}

	void Update()
	{
		mView.Update();
	}
}
