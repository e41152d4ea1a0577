/*
 * Tracks the player's charge from 0 to kMaxCharge, gear count and total play time, and raises
 * events when they change. Charge and Discharge clamp the count and report the amount that did not
 * fit. A discharge or gear increase also sets a flag that stays raised until its Consume method is
 * called, so a reader polling later still sees it.
 */
using UnityEngine;
using System;

public class CordyStatus : MonoBehaviour {

	public const int kMaxCharge = 6;

	public int chargeCount;
	public int gearCount;
	public float playSeconds;

	public event Action<int> onCharge = delegate {};
	public event Action<int> onDischarge = delegate {};
	public event Action<int> onEarnedGears = delegate {};

	bool mDischargeQueued;
	bool mGearCountIncreaseQueued;

	/// <summary>
	/// The player robot's status, or null while there is none.
	/// </summary>
	public static CordyStatus GetMyCordyStatus() {
		return Cordy.instance != null ? Cordy.instance.GetComponent<CordyStatus>() : null;
	}

	/// <summary>
	/// A discharge not yet shown by the HUD.
	/// </summary>
	public bool DischargeQueued { get { return mDischargeQueued; } }

	public void ConsumeQueuedDischarge() {
		mDischargeQueued = false;
	}

	public bool IsGearCountIncreaseQueued() {
		return mGearCountIncreaseQueued;
	}

	public void ConsumeQueuedGearCountIncrease() {
		mGearCountIncreaseQueued = false;
	}

	void Update() {
		// Adds scaled frame time, so time scaling and a disabled component both affect the total.
		playSeconds += Time.deltaTime;
	}

	public void Charge(int units) {
		int supposedTotal = chargeCount + units;
		chargeCount = Mathf.Clamp(supposedTotal, 0, kMaxCharge);
		// The event gets the overflow beyond the cap, not the units added: with 5 stored,
		// Charge(3) stores 6 and passes 2; from 3, Charge(1) passes 0.
		int nominalCharge = supposedTotal - chargeCount;
		onCharge(nominalCharge);
	}

	public void Discharge(int units) {
		int supposedTotal = chargeCount - units;
		chargeCount = Mathf.Clamp(supposedTotal, 0, kMaxCharge);
		// The shortfall below zero is passed as a negative number: Discharge(4) from 1 stores 0
		// and passes -3.
		int nominalCharge = supposedTotal - chargeCount;
		mDischargeQueued = true;
		onDischarge(nominalCharge);
	}

	public void EarnGears(int count) {
		// gearCount has no upper bound, and the event receives the count added, not the new total.
		gearCount += count;
		mGearCountIncreaseQueued = true;
		onEarnedGears(count);
	}
}
