/*
 * Keeps the arrow indicator's state: which DisplayType each side shows, a sprite map for each
 * side, and a show flag. The Dispatcher callbacks set the show flag and the component's enabled
 * flag together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowsUI : MonoBehaviour
{
    public float speed = 15.0f;

    /// <summary>
    /// Empty is 0, so the side fields start as Empty until something assigns them.
    /// </summary>
    public enum DisplayType
    {
        Empty = 0,
        Walk,
        Jump,
        Pull,
        Drop,
    }

    private Transform mRoot;
    private Anim mAnim;

    private AndroidSystemCallHandler systemHandler;

    DisplayType leftSprite;
    DisplayType rightSprite;

    Dictionary<DisplayType, Sprite> leftSideArrows;
    Dictionary<DisplayType, Sprite> rightSideArrows;

    bool show;

    string leftWalk;
    string rightWalk;
    string leftJump;
    string rightJump;
    string leftPull;
    string rightPull;
    string leftDrop;
    string rightDrop;

    /// <summary>
    /// Both callbacks keep show and enabled in step. OnPause clears only enabled, so show still
    /// holds the last request.
    /// </summary>
    public void ShowArrows(Dispatcher sender)
    {
        this.enabled = show = true;
    }
    public void HideArrows(Dispatcher sender)
    {
        this.enabled = show = false;
    }

    public void OnPause()
    {
        // Disable the UI immediately when paused, so the view doesn't slide off screen
        this.enabled = false;
    }
}
