/*
 * Keeps a current IAnimationState slot for each layer (Base and Overlay) and a name-to-state
 * dictionary for the required Animation component. Callers pick a state by name or by reference,
 * optionally on a layer, and pause through overloads with or without a sender.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationPlayer : Dispatcher {
    
	public enum Layer {
		Base,
		Overlay
	}

    /// <summary>
    /// Static and set to zero, so it is shared by every player rather than held per instance.
    /// </summary>
    private static int kLayerCount = 0;

	public string defaultAnimation;
    
    public TimeCategory timeType;
	
    private int mPauseCount;
    private IAnimationState[] mCurrentAnimation;
    private Dictionary<string, IAnimationState> mAnimationDict;
    


    public void Pause(Dispatcher sender) {
    
    }
    
	public void Unpause(Dispatcher sender) {
	
	}

	public void Pause() {
	
	}
	
	public void Unpause() {
	
	}
    
	public void BlendTo(string name) {
		

	}
    
	public void BlendTo(IAnimationState nextAnimation) {
		
		
    }
	
	public void BlendTo (IAnimationState nextAnimation, Layer layer) {

	}
    
	public void SetTo(string name) {

	}

	public void Stop(Layer layer) {

	}

	private void InitializeState(Animation anim, IAnimationState state)
	{

	}

	protected override void Awake () {
		
	}
	
	private void Update () {
		
	}


}
