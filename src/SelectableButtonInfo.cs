/*
 * Holds one selectable menu button: its layer and hit sprites, links to two other buttons in each
 * of four directions, and the callbacks and state used when it is pressed.
 */
using UnityEngine;

public class SelectableButtonInfo {
	public AnimLayer layer;
	public Sprite collisionSprite;
	public Sprite excludeSprite = null;
	public SelectableButtonInfo up, up2, down, down2, left, left2, right, right2;
	public Delegates.Action onClicked;
	
	public bool selected = false;

	public Sprite button;
	public Sprite[] sprites;
	public Rect touchBox;
	public bool disabledHitBox;
	public int assignedTag;
	public string tag;
	public Delegates.Action<GameObject> onButtonPress;
	internal UIButtonInfo buttonInfo;
}
