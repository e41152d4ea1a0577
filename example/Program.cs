using UnityEngine;

// The start: does the host's part (Unity) for one level scene, then steps frames.
public static class Program
{
    public static void Main()
    {
        Host.Step(1);
    }
}
