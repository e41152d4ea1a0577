/*
 * Counts non-trigger colliders from other hierarchies inside this trigger. onEnter fires for the
 * first to arrive and onExit when the count falls back to zero; with collectContents, the set of
 * those colliders is also kept.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class Sensor : MonoBehaviour
{
    public bool collectContents = false;

    public float radius;
    public bool isRay;
    public Vector3 castDirection;

    private Collider mCollider;
    private System.Collections.Generic.HashSet<Collider> mContents;
    private int mTriggerCount = 0;
    private int mColliderCount = 0;
    private Transform mRoot;

    public event Action<Collider> onEnter;
    public event Action<Collider> onExit;

    /// <summary>
    /// Zeroes the counts and, only when collectContents is set, allocates a fresh set. Otherwise
    /// mContents is left unallocated, and the handlers do not touch it.
    /// </summary>
    public void Reset()
    {
        mTriggerCount = 0;
        mColliderCount = 0;
        if (collectContents)
        {
            mContents = new System.Collections.Generic.HashSet<Collider>();
        }
    }

    void Awake()
    {
        mRoot = transform.root;
        this.Reset();
    }

    void OnTriggerEnter(Collider c)
    {
        // Triggers are ignored, as are colliders under this sensor's own root, such as other parts
        // of the same object.
        if (c.isTrigger || c.transform.root == mRoot)
        {
            return;
        }

        if (collectContents)
        {
            mContents.Add(c);
        }

        // Two colliders entering give counts 1 and 2, so only the first raises onEnter. onExit
        // fires with whichever leaves last, as the count reaches 0.
        if (++mTriggerCount == 1 && onEnter != null)
        {
            onEnter(c);
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.isTrigger || c.transform.root == mRoot)
            return;

        if (collectContents)
        {
            mContents.Remove(c);
        }

        if (--mTriggerCount == 0 && onExit != null)
        {
            onExit(c);
        }
    }
}
