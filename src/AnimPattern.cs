using System;
using UnityEngine;

/// An alpha curve that a track plays on one of its layer's sprites (1-based, like AnimNode.sprite).
[Serializable]
public class AnimPattern
{
    public int sprite;
    public AnimationCurve alpha;

    public float Evaluate(float time)
    {
        return alpha.Evaluate(time);
    }
}
