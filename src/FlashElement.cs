/*
 * Base component for animation elements; each subclass decides what EnableRendering switches.
 */
using UnityEngine;

public abstract class FlashElement : MonoBehaviour
{
    public abstract void EnableRendering(bool enable);
}
