/*
 * Starts the DelayStart coroutine once, when this component starts.
 */
using System;
using UnityEngine;
[Serializable]
public partial class SoundOff : MonoBehaviour
{
    public virtual void Start()
    {
        StartCoroutine(this.DelayStart());
    }

    public virtual void Main()
    {
    }
}
