using System;
using UnityEngine;

/// One key of a layer's track: from `time` on, where the layer's root sits and which sprite or text it shows.
[Serializable]
public class AnimNode
{
    public float time;
    public Vector3 position;
    public Vector3 rotation;
    public float rotationAngle;
    public Vector3 scale = Vector3.one;
    public Color color = Color.white;
    public int sprite;
    public string text;

    /// Folds this overlay key into the root (adds position and angle, multiplies scale x/y) and shows its sprite.
    internal void Set(Transform root, Sprite[] sprites)
    {
        root.localPosition += position;
        root.localEulerAngles += new Vector3(0f, 0f, rotationAngle);
        root.localScale = new Vector3(root.localScale.x * scale.x, root.localScale.y * scale.y, root.localScale.z);
        if (sprite != 0)
        {
            sprites[sprite - 1].visible = true;
        }
    }

    internal void Set(AnimLayer layer, TextField[] fields)
    {
        if (text != null)
        {
            layer.SetText(text);
        }
    }
}
