using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene for the process, as Unity does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HostTests
{
    [Fact]
    public void ExampleSceneRunsTheGamesComponents()
    {
        Host.Reset();
        var level = Program.Build();
        Host.Step(60);
        Assert.Equal(1f, level.status.playSeconds, 3);
        Assert.Equal("60.00 FPS", level.fpsText.text);
    }
}
