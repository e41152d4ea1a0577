using System.Collections;
using UnityEngine;

// Touch buttons: a touch that ends inside a shown button's touch box (around its layer) clicks it and plays its sound.
internal class UIButton
{
	UIButtonInfo[] mInfos;

	public UIButton(UIButtonInfo[] infos)
	{
		mInfos = infos;
		UpdateMgr.inst.StartSequence(UpdateMgr.inst.gameObject, Poll());
	}

	IEnumerator Poll()
	{
		for (;;)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase != TouchPhase.Ended)
					continue;
				foreach (UIButtonInfo info in mInfos)
				{
					if (info.button.visible && info.touchBox.Contains(touch.position - (Vector2)info.button.transform.position))
					{
						info.clicked = true;
						SoundManager.Instance.Play(info.buttonSfx());
					}
				}
			}
			yield return null;
		}
	}
}
