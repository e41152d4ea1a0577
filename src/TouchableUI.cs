/*
 * Declares a Dispatcher that holds a touchable Anim and an ExtraInfo type pairing an Anim with a
 * locator. Start only records the instance in a static.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchableUI : Dispatcher {
	public Anim touchableAnim = null;

	public class ExtraInfo {
		public Anim mAnim = null;
		public Transform mLocator = null;
	}
	
	CordyInput mCordyInput;
	
	bool startDone = false;
	
	static TouchableUI inst;
	
	IEnumerator Start () {
		inst = this;
		yield break;
	}
}
