using UnityEngine;
using UnityEngine.VR;

public partial class SelectionFX : MonoBehaviour
{
	public enum State { Gone, Moving, Idle }

    private const int kTrackAppear = 0;
    private const int kTrackPulse = 1;
    private const int kTrackLoop = 2;
    private const int kTrackVanish = 3;
	
	private Anim mAnim;
	private Transform mMover;
	private State mState;
	private Sprite mSpriteTarget;
	private SpriteBatch mSpriteTargetBatch;
    private AnimLayer mCursor;

	Sprite bracketdownright;
	Sprite bracketdownleft;
	Sprite bracketupright;
	Sprite bracketupleft;

	CoroutineHandle appearSequence;
	CoroutineHandle disappearSequence;
	CoroutineHandle movingSequence;
	
	bool mAllowLoop;
	CoroutineHandle mActiveMenuSequence;
	SelectableButtonInfo[] curInfos;

	int mTempDisableCount;
	bool mWasVisible;
	bool mSwitching;

	public void Initialize(Transform mover, Anim anim)
	{
		mAnim = anim;
		mMover = mover;
		mSpriteTargetBatch = mAnim.GetBatch("#sprite");
		
		if(Application.loadedLevelName == AC.Path["MAP_SCREEN"])
		{
			bracketdownright = mAnim.sprite("#downright");
			bracketdownleft = mAnim.sprite("#downleft");
			bracketupright = mAnim.sprite("#upright");
			bracketupleft = mAnim.sprite("#upleft");
		}

		mSpriteTargetBatch.Reset();

		mCursor = new AnimLayer();
		
		if(Application.loadedLevelName == AC.Path["MAP_SCREEN"])
		{
			mCursor.animFrames = mAnim.sprites("#downleft",
			                                   "#downright",
			                                   "#upright",
			                                   "#upleft");
			
			mCursor.FrameDelay = SequenceAnimation.GetDelayForAnimation(mAnim.animation["BracketLoop"], mCursor.animFrames.Length);
			mCursor.loopAnim = true;
			mCursor.visible = true;
			mCursor.startondemand = true;
			mCursor.paused = true;
			
			mCursor.specialUpdate = delegate (AnimLayer me) {

				Frame curFrame = me.animFrames[me.frameIndex];
                curFrame.sprite.BorderLeft = 0;
                curFrame.sprite.BorderRight = 0;
                curFrame.sprite.BorderUp = 0;
                curFrame.sprite.BorderDown = 0;
				AnimLayer.DefaultSpecialUpdate(me);
				mSpriteTargetBatch.Set(0, curFrame.sprite);
				
				if (curFrame.sprite == bracketdownleft)
				{
					mAnim.GetBatch("#downleft").Reset();
					mAnim.GetBatch("#downleft").Add(curFrame.sprite);
					mAnim.GetBatch("#downleft").Build();
				}
				else if (curFrame.sprite == bracketdownright)
				{
					mAnim.GetBatch("#downright").Reset();
					mAnim.GetBatch("#downright").Add(curFrame.sprite);
					mAnim.GetBatch("#downright").Build();
				}
				else if (curFrame.sprite == bracketupright)
				{
					mAnim.GetBatch("#upright").Reset();
					mAnim.GetBatch("#upright").Add(curFrame.sprite);
					mAnim.GetBatch("#upright").Build();
				}
				else if (curFrame.sprite == bracketupleft)
				{
					mAnim.GetBatch("#upleft").Reset();
					mAnim.GetBatch("#upleft").Add(curFrame.sprite);
					mAnim.GetBatch("#upleft").Build();
				}
			
				float cursorRatio = mCursor.FrameDelay / (1/24f) / 2;
				
				mAnim["downrighttrail"].animFrames[me.frameIndex] = bracketdownright;
				mAnim["downrighttrail"].visible = true;
				mAnim["downrighttrail"].alpha = 0.5f / cursorRatio * mAnim["downrighttrail"].animFrames.Length;
				mAnim["uprighttrail"].animFrames[me.frameIndex] = bracketupright;
				mAnim["uprighttrail"].visible = true;
				mAnim["uprighttrail"].alpha = 0.5f / cursorRatio * mAnim["uprighttrail"].animFrames.Length;
				mAnim["upleftttrail"].animFrames[me.frameIndex] = bracketupleft;
				mAnim["upleftttrail"].visible = true;
				mAnim["upleftttrail"].alpha = 0.5f / cursorRatio * mAnim["upleftttrail"].animFrames.Length;
				mAnim["downlefttrail"].animFrames[me.frameIndex] = bracketdownleft;
				mAnim["downlefttrail"].visible = true;
				mAnim["downlefttrail"].alpha = 0.5f / cursorRatio * mAnim["downlefttrail"].animFrames.Length;
				
				float speed = 20;
				me.FrameDelay = me.FrameDelay > (1/24f) / 2
						? me.FrameDelay -= Time.smoothDeltaTime * speed
	                	: 0 ;
			};
		}
		else
		{
			mCursor.animFrames = mAnim.sprites("#downleft",
		                                       "#downright",
		                                       "#upright",
	                                           "#upleft");
			
	        mCursor.FrameDelay = SequenceAnimation.GetDelayForAnimation(mAnim.animation["BracketLoop"], 16);
			mCursor.loopAnim = true;
			mCursor.visible = true;
			mCursor.startondemand = true;
			mCursor.paused = true;

			mCursor.specialUpdate = delegate (AnimLayer me) {

                Frame curFrame = me.animFrames[me.frameIndex];
				AnimLayer.DefaultSpecialUpdate(me);

				mSpriteTargetBatch.Reset();
				mSpriteTargetBatch.Add(curFrame.sprite);
				mSpriteTargetBatch.Build();

                mAnim["UpTrail"].animFrames[me.frameIndex] = mAnim["bracketstart9up-7"].animFrames[me.frameIndex];
                mAnim["UpTrail"].visible = true;
                mAnim["UpTrail"].alpha = 0f;

                mAnim["DownTrail"].animFrames[me.frameIndex] = mAnim["bracketstart9up-2"].animFrames[me.frameIndex];
                mAnim["DownTrail"].visible = true;
                mAnim["DownTrail"].alpha = 0f;

                float cursorRatio = mCursor.FrameDelay / (1/24f) / 2;

                mAnim["UpTrail"].alpha = 0.5f / cursorRatio * mAnim["UpTrail"].animFrames.Length;
                mAnim["DownTrail"].alpha = 0.5f / cursorRatio * mAnim["DownTrail"].animFrames.Length;
                mAnim["EggTrail"].visible = false;

                mCursor.FrameDelay = mCursor.FrameDelay > (1/24f) / 2
                                    ? mCursor.FrameDelay = (mCursor.FrameDelay == 1/60f) ? 1/120f : 0
                                    : mCursor.FrameDelay;
			};
		}
	}

	public void MoveTo(Sprite sprite)
	{
		mCursor.paused = false;
		
		appearSequence.cancel();
		disappearSequence.cancel();
		movingSequence.cancel();
		
		curInfos = null;
		
		mCursor.frameIndex = 0;
		
		if (sprite != null)
		{
			mSpriteTarget = sprite;
			mSpriteTargetBatch.Reset();
			mSpriteTargetBatch.Add(mSpriteTarget);
			mSpriteTargetBatch.Build();
			
			mMover.localScale = new Vector3(mSpriteTarget.Width, mSpriteTarget.Height, 1);
		}
		else
		{
			var width = Screen.width + (mAnim.transform.position.x * -2);
			var height = Screen.height + (mAnim.transform.position.y * -2);

			mMover.localScale = new Vector3(width, height, 1);
		}
		
		if(mMover.transform.localPosition.x == 0 && mMover.transform.localPosition.y == 0) //The first time the cursor pops up
			mAnim.GetBatch("#sprite").SetMatrix(Matrix4x4.TRS(new Vector3(
		    	                                                                    10000, 10000,
		        	                                                                0
		            	                                                            ),
		                	                                                       Quaternion.identity,
		                    	                                                   new Vector3(
		                        	                                                               1, 1,
		                            	                                                           1
		                                	                                                       )));
		movingSequence = mAnim.RetweenPosition(
		                                       mMover.localPosition, .25f,
		                                       mMover.localPosition, 0f,
		                                       gameObject.GetComponent<CacheExtension>().CacheID,
		                                       Iterators.MethodAdd(null, (SequenceAnimation p) => { ChangeState(State.Moving); }),
		                                       Iterators.MethodAdd(null, (SequenceAnimation p) => { mCursor.frameIndex = 0; ChangeState(State.Idle); }));
		
		appearSequence = mAnim.RetweenScale(
		                                    mMover.localScale, 0.25f,
		                                    mMover.localScale * 1.25f, 0f,
		                                    gameObject.GetComponent<CacheExtension>().CacheID,
		                                    Iterators.MethodAdd(null, (SequenceAnimation p) => { mCursor.paused = true; }),
		                                    Iterators.MethodAdd(null, (SequenceAnimation p) => { mCursor.frameIndex = 0; }),
		                                    "EaseOutElastic");
	}
	
	public void MoveTo(Vector3 position, Vector3 size)
	{
		mCursor.paused = false;
		
		appearSequence.cancel();
		disappearSequence.cancel();
		movingSequence.cancel();
        
		curInfos = null;
		
		ChangeState(State.Moving);
		
		mCursor.frameIndex = 0;
		
		mSpriteTargetBatch.Reset();
		mSpriteTargetBatch.Build();
		
		Vector3 posDiff = position - mMover.localPosition;
        posDiff.z = 0;

		if (posDiff.magnitude < 5.0f) {
			mMover.localPosition = position;
			mMover.localScale = size;
			ChangeState(State.Idle);
		}else {
			movingSequence = mAnim.RetweenPosition(
		    	                                   mMover.localPosition, .25f,
		        	                               position, 0f,
		            	                           gameObject.GetComponent<CacheExtension>().CacheID,
		                	                       Iterators.MethodAdd(null, (SequenceAnimation p) => {
													
                                                #if UNITY_EDITOR
													if(VRSettings.enabled){
														Debug.Log("Selection Fx vr enabled true");
													}else{
														Debug.Log("Selection Fx vr enabled false");
													}
												#endif
												 
												 if(!VRSettings.enabled || VRSettings.isDeviceActive)
												 {
													mAnim.GetBatch("#frame").Translate(new Vector3(
				                                                    (position.x-10000.0f) / Screen.width,
				                                                    (position.y-10000.0f) / Screen.height,
				                                                    0.0f) - mAnim.renderingTranslate);
                                                 }									
													
													mAnim.renderingTranslate = new Vector3(
				                                                    (position.x-10000.0f) / Screen.width,
				                                                    (position.y-10000.0f) / Screen.height,
				                                                    0.0f);

												Transform savedParent = mMover.parent;
												mMover.parent = mAnim.transform;
												mMover.localPosition = position;
												mMover.parent = savedParent;

												ChangeState(State.Idle);

											}),
		                	                   Iterators.MethodAdd(null, (SequenceAnimation p) => { mCursor.paused = true; }),
		    	                               "EaseInOutCubic");
		}
		
		appearSequence = mAnim.RetweenScale(
		                                    mMover.localScale, 0.25f,
		                                    size, 0f,
		                                    gameObject.GetComponent<CacheExtension>().CacheID,
		                                    "EaseOutCubic");
	}
	
	public void Hide()
	{
		mCursor.paused = true;
		disappearSequence = mAnim.RetweenScale(
		                                       mMover.localScale, 0.15f,
		                                       mMover.localScale * 2.0F, 0.0F,
		                                       gameObject.GetComponent<CacheExtension>().CacheID,
		                                       Iterators.MethodAdd(null, (SequenceAnimation p) => { ChangeState(State.Gone); }),
		                                       "easeOutCubic");
		
		mSpriteTargetBatch.Reset();
		mSpriteTargetBatch.Build();
	}

	public void Show()
	{
		mCursor.paused = true;
		Vector3 restoreScale = mMover.localScale;
		mMover.localScale = Vector3.one * 0.001f;
		if(mMover.transform.localPosition.x == 0 && mMover.transform.localPosition.y == 0) //The first time the cursor pops up
			mAnim.GetBatch("#sprite").SetMatrix(Matrix4x4.TRS(new Vector3(
		    	                                                                    10000, 10000,
		        	                                                                0
		            	                                                            ),
		                	                                                       Quaternion.identity,
		                    	                                                   new Vector3(
		                        	                                                               1, 1,
		                            	                                                           1
		                                	                                                       )));
		appearSequence = mAnim.RetweenScale(
		                                    mMover.localScale, 0.15f,
		                                    restoreScale, 0.0F,
		                                    gameObject.GetComponent<CacheExtension>().CacheID,
		                                    Iterators.MethodAdd((SequenceAnimation p) => { mCursor.paused = true; }, null),
		                                    Iterators.MethodAdd((SequenceAnimation p) => { mMover.localScale = restoreScale; ChangeState(State.Moving); }, null),
		                                    "EaseOutCubic");
	}

	public void SetAllowLoop(bool allow)
	{
		mAllowLoop = allow;
	}

	public void ActivateMenuSelection(SelectableButtonInfo[] info, SelectableButtonInfo initial = null)
	{
		mActiveMenuSequence = mActiveMenuSequence.work((CacheExtension.Cache host) => menuSelectionWork(true, info, initial, host));
	}
	
	public void DeactivateMenuSelection()
	{
		mActiveMenuSequence = mActiveMenuSequence.work((CacheExtension.Cache host) => menuSelectionWork(false));
	}
	
	private void OnBeginSelected(SelectableButtonInfo info)
	{
		Show();
		mAnim.GetBatch("#frame").Translate(mMover.localPosition);
		MoveTo(info.layer.sprite);
	}
	
	private void OnEndSelected(SelectableButtonInfo info)
	{
		if (mState == State.Idle)
		{
			Hide();
		}
	}
	
	private void ChangeState(State to)
	{
		mState = to;
	}

	public void TempEnableRendering(bool enable)
	{
		if (mSwitching) return; // SelectionUI forwards the switch back to this effect
		bool changeState = false;
		if (enable && --mTempDisableCount == 0)
		{
			changeState = true;
		}
		else if (!enable && ++mTempDisableCount == 1)
		{
			changeState = true;
		}
		
		if (changeState)
		{
			mSwitching = true;
			if (enable)
			{
				MiscExtension.GetCachedComponent<SelectionUI>("SelectionUI").TempEnableRendering(true);
				
				var visible = mAnim.visible;
				gameObject.SetActiveRecursively(mWasVisible);
				mAnim.visible = visible;
			}
			else
			{
				mWasVisible = gameObject.activeInHierarchy;
				
				MiscExtension.GetCachedComponent<SelectionUI>("SelectionUI").TempEnableRendering(false);
				
				var visible = mAnim.visible;
				gameObject.SetActiveRecursively(false);
				mAnim.visible = visible;
			}
			mSwitching = false;
		}
	}
}
