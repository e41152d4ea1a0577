using System;
using System.Collections;
using UnityEngine;
public partial class SoundOff : MonoBehaviour
{
    // Waits one frame, so sounds started by the other scripts' Start are silenced too.
    public virtual IEnumerator DelayStart()
    {
        yield return null;
        AudioListener.volume = 0f;
    }
}
