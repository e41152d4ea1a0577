using System;

/// A timeline command of a track: "s…" starts the animation named by param, "q…" sends param as a command.
[Serializable]
public class AnimCommand
{
    public float time;
    public string command;
    public string param;
}
