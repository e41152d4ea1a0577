using UnityEngine;

/// A finger being tracked across frames.
public class TouchRef
{
    public Vector2 position;
}
