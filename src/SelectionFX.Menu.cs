/*
 * The coroutine first deselects the button still selected from the previous set. When activating,
 * it selects a starting button and then follows the links SelectableButton built, one key per
 * frame. The loop never ends on its own, so the caller must stop the coroutine.
 */
using System.Collections;
using UnityEngine;

// SelectionFX's menu selection: the arrow keys move the cursor between linked buttons, Return clicks the selected one.
public partial class SelectionFX
{
	IEnumerator menuSelectionWork(bool activate, SelectableButtonInfo[] infos = null, SelectableButtonInfo initial = null, CacheExtension.Cache host = null)
	{
		SelectableButtonInfo current = null;
		if (curInfos != null)
			foreach (SelectableButtonInfo info in curInfos)
				if (info.selected) current = info;
		if (current != null)
		{
			current.selected = false;
			OnEndSelected(current);
		}
		if (!activate)
			yield break;

		// When initial is null, infos must hold at least one button.
		current = Select(initial ?? infos[0]);
		for (;;)
		{
			curInfos = infos;
			// Keys are checked in order left, right, up, down, so only the first pressed one
			// counts. A missing link gives null and leaves the selection where it is.
			SelectableButtonInfo next = Input.GetKeyDown(KeyCode.LeftArrow) ? current.left
				: Input.GetKeyDown(KeyCode.RightArrow) ? current.right
				: Input.GetKeyDown(KeyCode.UpArrow) ? current.up
				: Input.GetKeyDown(KeyCode.DownArrow) ? current.down : null;
			if (next != null)
			{
				current.selected = false;
				OnEndSelected(current);
				current = Select(next);
			}
			else if (Input.GetKeyDown(KeyCode.Return) && current.onClicked != null)
			{
				current.onClicked();
			}
			yield return null;
		}
	}

	SelectableButtonInfo Select(SelectableButtonInfo info)
	{
		info.selected = true;
		OnBeginSelected(info);
		if (info.onButtonPress != null)
			info.onButtonPress(info.button.gameObject);
		return info;
	}
}
