/*
 * Each button's offset to every other button is assigned to one side, and Nearer keeps the closest
 * button on that side by squared distance. A side stays null when no button lies there. Missing
 * layer and collisionSprite values are filled in first.
 */
using UnityEngine;

// Links selectable buttons for directional selection: each gets its nearest neighbour on either side of each axis.
public class SelectableButton
{
	public SelectableButton(SelectableButtonInfo[] infos)
	{
		foreach (SelectableButtonInfo info in infos)
		{
			if (info.layer == null)
				info.layer = info.button.GetComponentInParent<AnimLayer>();
			if (info.collisionSprite == null)
				info.collisionSprite = info.button;
			Vector3 from = info.button.transform.position;
			foreach (SelectableButtonInfo other in infos)
			{
				if (other == info)
					continue;
				Vector3 d = other.button.transform.position - from;
				// Offsets are sorted by their larger axis: (3,2) goes right and (1,4) goes up. A
				// diagonal tie counts as horizontal, and a button at the same position gets no
				// link.
				if (Mathf.Abs(d.x) >= Mathf.Abs(d.y) && d.x != 0)
				{
					if (d.x > 0) info.right = Nearer(info.right, other, from);
					else info.left = Nearer(info.left, other, from);
				}
				else if (d.y != 0)
				{
					if (d.y > 0) info.up = Nearer(info.up, other, from);
					else info.down = Nearer(info.down, other, from);
				}
			}
		}
	}

	static SelectableButtonInfo Nearer(SelectableButtonInfo current, SelectableButtonInfo other, Vector3 from)
	{
		// On equal distance the button found first is kept.
		if (current == null || (other.button.transform.position - from).sqrMagnitude < (current.button.transform.position - from).sqrMagnitude)
			return other;
		return current;
	}
}
