/*
 * Declares shared enums, delegates and interfaces used across the game. They cover Android API
 * levels, display, sound and purchase modes, and time categories. They also set contracts for
 * objects that are pulled, thrown, pressed, frozen, gathered, touched or animated. None of these
 * types holds state; implementers and callers supply all behavior.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The positive values equal the Android API level of each named release, from 1 up to 11 for
/// Honeycomb. The negative values sit outside that range for the unknown and not-initialized cases.
/// </summary>
public enum ANDROID_VERSION {
	BASE = 1,
	BASE_1_1 = 2,
	CUPCAKE = 3,
	DONUT = 4,
	ECLAIR = 5,
	ECLAIR_0_1 = 6,
	ECLAIR_MR1 = 7,
	FROYO = 8,
	GINGERBREAD = 9,
	GINGERBREAD_MR1 = 10,
	HONEYCOMB = 11,
	UNKNOWN = -1,
	NOT_INITIALIZED = -2,
}

public delegate void ActivatorCallback();

public enum ControlsMode {
	Show,
	Hide,
	Uninitialized,
}

public delegate bool FreezeDelegate(FreezeTrigger trigger);

/// <summary>
/// UpdateState returns an IAnimationState, which lets a state name its successor. GetBlendTime
/// receives the state being left, so a blend length can vary with the previous state.
/// </summary>
public interface IAnimationState {
	void Initialize(UnityEngine.Animation animation);
	
	string GetName();
	void ClearWeight();
	void SetWeight(float weight);

	IAnimationState UpdateState(TimeCategory timeType);
	float GetBlendTime(IAnimationState previousState);
	void SetEnable(bool enable);
	bool IsPlaying();
	
	void SetNormalizedTime(float time);
	float GetNormalizedTime();
	
	IAnimationState GetNextState();
	void SetLayer(int layer);
	
	float GetCurrentWeight();
}

public interface IBreaker {
	void OnBreak();
}

/// <summary>
/// Each switch member receives the controller on the other side of the switch, so a controller can
/// accept or refuse a transition based on where it comes from or goes to.
/// </summary>
public interface ICordyController
{
	UnityEngine.MonoBehaviour AsBehaviour { get; }
	
	void InitializeController(Cordy cordy);
	
	bool CanEnterController(ICordyController previousController);
	bool CanLeaveController(ICordyController nextController);
	
	void EnterController(ICordyController previousController);
	void FixedUpdateController();
	void LeaveController(ICordyController nextController);
}

public interface IDynamicActor
{
	System.Collections.Generic.IEnumerable<string> ListDynamicActions();
	void DoAction(Dispatcher sender, string action);
}

public interface IFreezable {
	void EnableFreeze(bool flag, FreezeTrigger trigger);
}

public interface IGatherable {
	bool CanGather();
	GatherableApp GetApp();
	void Gather(out Transform item);
}

public interface IGravitySocketPullee
{
	bool IsPullable();
	void AddForce(Vector3 force);
	void Freeze(Vector3 position, bool disablePlaneConstraints);
}

public interface IPlaneToggle
{
	void UpdateContainedBody(PlaneBody body);
}

public interface IPressable
{
	bool CanPress(Collision presserCollision);
	void Press();
	bool ShouldDisableOnPress();
}

public interface IPuller {}

public interface IPullable
{
	void EnablePull(bool flag, IPuller puller);
	
	Rigidbody Body {get;}
	Plane Plane {get;}	//Y>0, n.dot(P-A)=0, n=(a,b,c), _=(x,y,z), |n|=1
	Transform Root {get;}
	
	float GetPullDistance();
	
	bool IsGrounded { get; }

	void StartPulling(IPuller puller);
	void StopPulling(IPuller puller);
}

public interface IThrowable {
	PlaneBody AsPlaneBody();
	GameObject GetColliderGroup();
	bool CanPull();
	void BeginPull(Plug plug);
	void BeganPull();
	bool BeginLift();
	void Throw(Vector3 direction);
}

public interface ITouchable
{
	/// <summary>
	/// All touch data comes back in one call through out parameters: three eligibility flags, a
	/// high-priority flag and a float priority boost.
	/// </summary>
	void GetTouchableInfo(out bool canBeTouched, out bool couldBeTouched, out bool shouldBeTouched, out bool highPriority, out float priorityBoost);
	
	MonoBehaviour GetMonoBehavior();
}

public enum LoopType {
    Clamp,
    Loop,
    PingPong,
}

public delegate void PullDelegate(bool flag, IPuller puller);

public delegate void PurchaseResult(int success);

public enum PurchasesMode {
	Allow,
	Disallow,
	Uninitialized,
}

public enum RenderMode {
	Lite,
	HD,
	Uninitialized,
}

public enum SequenceType
{
	Normal,
	RealTime,
	Max
}

public enum SoundsMode {
	SoundAndMusic,
	SoundOnly,
	Uninitialized,
}

public enum TimeCategory {
    Real,
    Game,
    WALL,
}

public delegate void UpdateCallbackFunction();
