/*
 * Listens to billing results while the component lives: Awake subscribes to
 * BillingMgr.SharedInstance.RequestReceived, and OnDestroy removes the same handler. Each result
 * starts a coroutine. The coroutine either records the item's store state with ListingMgr or sets
 * mFinishPurchase. Enable turns the whole object on or off, but debug builds force it off.
 */
using UnityEngine;
using System;

public partial class PurchaseUI : MonoBehaviour
{
	const float kPurchaseTimeoutSeconds = 20.0f;
	
	public Anim purchasePrefab = null;
	private int mDisableCount = 0;

	public bool force = false;
	private PurchaseHookCallback mPurchaseHook = null;
	private Action<BillingMgr.Result> mInterruptionHook = null;
	private bool mFullGamePurchaseAnnounceEnabled = false;
	private bool mFinishPurchase = false;

	private bool mBuyTablet = false;
	private bool mBuyPhone = false;
	private bool mRestore = false;
	private Anim mPurchaseUI = null;
	
	static PurchaseUI sInst = null;

	public delegate bool PurchaseHookCallback(BillingMgr.Result result);

	void Awake()
	{
		sInst = this;
		BillingMgr.SharedInstance.RequestReceived += HandleRequestReceived;
	}
	
	public void Enable(bool flag){
		
		// Either a Unity debug build or a BuildConfig DEBUG build type overrides the flag, so the
		// purchase UI stays inactive there even when asked to show.
		if(Debug.isDebugBuild || BuildConfig.I.BuildType == BuildConfig.BUILD_MODE.DEBUG){
			flag = false;
		}
		
		gameObject.SetActiveRecursively(flag);
	}

	void OnDestroy()
	{
		// Unsubscribing here keeps the shared BillingMgr from calling into a destroyed component.
		BillingMgr.SharedInstance.RequestReceived -= HandleRequestReceived;
	}

	private void HandleRequestReceived(BillingMgr.Result result)
	{
		StartCoroutine(_HandleItemReceived(result));
	}

	/// <summary>
	/// A purchase state change tells the listing what the player now owns; any other result ends
	/// the purchase wait.
	/// </summary>
	private System.Collections.IEnumerator _HandleItemReceived(BillingMgr.Result result)
	{
		if (result.mType == BillingMgr.ResultType.PURCHASE_STATE_CHANGED)
		{
			// Any result code other than PURCHASED records the item as NotPurchased.
			var owned = result.mCode == BillingMgr.ResultCode.PURCHASED;
			ListingMgr.inst.SetStoreState(result.mRecord, owned ? ListingMgr.State.Purchased : ListingMgr.State.NotPurchased);
		}
		else
		{
			mFinishPurchase = true;
		}
		// The coroutine finishes within the same StartCoroutine call, because it waits on nothing.
		yield break;
	}
}
