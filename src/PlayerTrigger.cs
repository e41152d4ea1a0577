/*
 * Tracks player presence with a static linked list. Entering pushes this trigger to the head, and
 * exiting or disabling unlinks it. onPlayerActuallyExit fires once an exit leaves the list empty.
 */
using UnityEngine;

[AddComponentMenu("Gameplay/Player Trigger")]
public class PlayerTrigger : TagTrigger
{
    /// <summary>
    /// When false, Start disables the trigger until Activate is called.
    /// </summary>
    public bool activeByDefault = true;

    public event Dispatcher.Callback onPlayerEnter;
    public event Dispatcher.Callback onPlayerExit;
    public event Dispatcher.Callback onPlayerActuallyExit;

    public void Activate(Dispatcher sender) { this.enabled = true;  }
    public void Deactivate(Dispatcher sender) { this.enabled = false; }

    void Start() { if (!activeByDefault) { enabled = false; } }
    /// <summary>
    /// Disabling also unlinks the trigger but raises none of the exit events.
    /// </summary>
    void OnDisable() { Pop(); }

    protected override void OnTagEnter(Collider c)
    {
        Push();
        Fire(onPlayerEnter, this);
    }
    protected override void OnTagExit(Collider c)
    {
        Pop();
        Fire(onPlayerExit, this);

        // The stack is empty once the player has left the last trigger.
        if (cHead == null)
        {
            Fire(onPlayerActuallyExit, this);
        }
    }


    static PlayerTrigger cHead;
    PlayerTrigger mNext, mPrev;

    /// <summary>
    /// The new node points at the old head, so the most recently entered trigger is at the front.
    /// </summary>
    void Push()
    {
        mNext = cHead;
        cHead = this;
    }
    /// <summary>
    /// Unlinks this node from wherever it sits in the list. If it is not in the list, the walk
    /// reaches the end and changes nothing. This node's own mNext is left unchanged.
    /// </summary>
    void Pop()
    {
        if (this == cHead)
        {
            cHead = cHead.mNext;
        }
        else
        {
            PlayerTrigger node = cHead;
            while (node != null && node.mNext != this)
                node = node.mNext;
            if (node != null)
                node.mNext = mNext;
        }
    }
}
