using System.Collections.Generic;

/// What a sprite or layer plays: a track by name, optionally onto another sprite, looping, with marker hooks.
public class AnimFrame
{
    public string track;
    public Sprite renderer;
    public bool spriteOnly;
    public int loop;
    public Dictionary<string, System.Action> markerHooks;
}
