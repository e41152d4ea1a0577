using System;
using UnityEngine;

// The start: plays the host's part (Unity) for one level scene. It creates the level's objects with
// the game's own components and the field values a scene would hold, then steps frames with
// scripted input and prints what the game logs and what changed.
public static class Program
{
    public class Level
    {
        public GameObject robot;
        public CordyStatus status;
        public GUIText fpsText;
    }

    public static Level Build()
    {
        var level = new Level();
        level.robot = new GameObject("Cordy");
        level.robot.tag = "Player";
        level.status = level.robot.AddComponent<CordyStatus>();

        var hud = new GameObject("FPS");
        level.fpsText = hud.AddComponent<GUIText>();
        hud.AddComponent<FPS>().updateInterval = 0.5f;

        new GameObject("Glow").AddComponent<OscillationGenerator>().oscillationsPerSecond = 0.5f;
        return level;
    }

    public static void Main()
    {
        Host.echoToConsole = true;
        var level = Build();
        for (int second = 1; second <= 3; second++)
        {
            Host.Step(60);
            Console.WriteLine($"t={Time.time:F2}s play time {level.status.playSeconds:F2}s, {level.fpsText.text}");
        }
    }
}
