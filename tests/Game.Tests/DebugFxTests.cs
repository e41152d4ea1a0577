/*
 * Checks the debug and effect components by stepping the test Host frame by frame and reading what
 * each component leaves behind: text, files, audio volume, child objects, mesh data and renderer
 * flags. FreshDataPath gives a test a private Application.dataPath. Renderer and Run build and
 * sample the scenes that ManualRender works on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugFxTests
{
    /// <summary>
    /// Makes a unique empty folder under the temp path and makes it the data path, so files a
    /// component writes cannot mix with other runs.
    /// </summary>
    static string FreshDataPath()
    {
        string dir = Path.Combine(Path.GetTempPath(), "debugfx-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The assignment sets Application.dataPath and also returns the same string to the caller.
        return Application.dataPath = dir;
    }

    [Fact]
    public void FpsShowsTheMeanFrameRateOfEachInterval()
    {
        Host.Reset();
        Host.frameDeltaTime = 0.125f;
        var go = new GameObject("FPS");
        var text = go.AddComponent<GUIText>();
        go.AddComponent<FPS>().updateInterval = 0.5f;
        // At 0.125 s per frame, the 0.5 s interval closes on the fourth frame, and 4 frames / 0.5
        // s = 8.00.
        Host.Step(3);
        Assert.Equal("", text.text);
        Host.Step(1);
        Assert.Equal("8.00 FPS", text.text);
        // The next interval has two 0.125 s frames and one 0.25 s frame. The expected 6.67 is the
        // mean of the per-frame rates, (8 + 8 + 4) / 3, not 3 frames / 0.5 s = 6.
        Host.Step(2);
        Host.frameDeltaTime = 0.25f;
        Host.Step(1);
        Assert.Equal("6.67 FPS", text.text);
    }

    [Fact]
    public void ScreenCaptureF9WritesAScreenshotInADatedFolderUnderTheDataPath()
    {
        Host.Reset();
        string data = FreshDataPath();
        var cap = new GameObject("Capture").AddComponent<ScreenCapture>();
        cap.frameRate = 25;
        Host.Step(2);
        // A capture frame rate of 25 fixes the frame step at 1 / 25 = 0.04 s.
        Assert.Equal(0.04f, Time.deltaTime, 5);
        Input.SetKey(KeyCode.F9, true);
        // Holding F9 across two frames still yields exactly one file.
        Host.Step(2);
        string[] shots = Directory.GetFiles(Path.Combine(data, "ScreenShots"), "*.png", SearchOption.AllDirectories);
        Assert.Single(shots);
        Assert.DoesNotContain(":", shots[0].Substring(data.Length));
        // The shot lies one folder below a folder named for today's date as MMddyyyy.
        Assert.Equal(System.DateTime.Now.ToString("MMddyyyy"), Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(shots[0]))));
        Assert.Equal(0x89, File.ReadAllBytes(shots[0])[0]);
        // Removes the temp folder so the screenshot does not outlive the test.
        Directory.Delete(data, true);
    }

    [Fact]
    public void SoundOffMutesTheListenerAfterItsDelayedStart()
    {
        Host.Reset();
        new GameObject("SoundOff").AddComponent<SoundOff>();
        // After one frame the volume is still 1, and muting shows only on the second frame.
        Host.Step(1);
        Assert.Equal(1f, AudioListener.volume);
        Host.Step(1);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void GenCubesButtonMakesTenTexturedCubesAndResetsAt256()
    {
        Host.Reset();
        Host.frameDeltaTime = 0.25f;
        // Makes a mesh available under the resource path the cube generator asks for.
        Resources.Register("assets/Geo/Cube", new Mesh());
        var gen = new GameObject("Cubes").AddComponent<GenCubes>();
        gen.fpsDisplay = new GameObject("FPS").AddComponent<GUIText>();
        gen.textures = new[] { new Texture2D(512, 512), new Texture2D(1024, 1024), new Texture2D(2048, 2048) };
        gen.cubeCount = 240;
        // Queues a click on the GUI button with this label for the next frame.
        GUI.clicked.Add("Gen 10 Cubes");
        Host.Step(1);
        // 0.25 s per frame shows as 4 fps.
        Assert.Equal("fps: 4", gen.fpsDisplay.text);
        Assert.Equal(10, gen.transform.childCount);
        // texCount tallies how many of the ten new cubes got each of the three textures, starting
        // from a count of 240.
        Assert.Equal(new[] { 3, 4, 3 }, gen.texCount);
        GUI.clicked.Add("Gen 10 Cubes");
        Host.Step(1);
        // 251..256, then the count restarts at 0 and the old cubes go.
        var cubes = gen.transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { "Cube0", "Cube1", "Cube2", "Cube3" }, cubes.Select(c => c.name));
        // Cube i carries textures[i % 3], so the cycle starts again at textures[0] after the
        // restart.
        for (int i = 0; i < 4; i++)
            Assert.Same(gen.textures[i % 3], cubes[i].GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
    }

    [Fact]
    public void JackFXMovesTheTubeSoItsCurvePointSitsAtTheCameraAndLoopsEachPeriod()
    {
        Host.Reset();
        Host.frameDeltaTime = 0.5f;
        var go = new GameObject("Jack");
        go.AddComponent<Camera>();
        var jack = go.AddComponent<JackFX>();
        jack.mat = new Material(Shader.Find("Diffuse"));
        Host.Step(1);
        Transform tube = go.transform.GetChild(0);
        Mesh mesh = tube.GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(jack.mat, tube.GetComponent<MeshRenderer>().sharedMaterial);
        // The mesh holds 75 × 25 = 1875 vertices, and its first 25 are averaged below as one ring.
        Assert.Equal(75 * 25, mesh.vertexCount);
        Vector3[] first = mesh.vertices;
        Vector3 ring = first.Take(25).Aggregate(Vector3.zero, (a, v) => a + v) / 25f;
        // After one frame the tube lies a tenth of the way from (0, 0, -150) toward minus that
        // ring's centre.
        Vector3 expected = Vector3.Lerp(new Vector3(0, 0, -150), -ring, 0.1f);
        Assert.True((tube.localPosition - expected).magnitude < 0.01f);
        // At 0.5 s per frame, four frames (2 s) change the vertices, but eight frames (4 s) bring
        // back exactly the first frame's vertices.
        Host.Step(4);
        Assert.NotEqual(first[0], mesh.vertices[0]);
        Host.Step(4);
        Assert.Equal(first, mesh.vertices);
    }

    [Fact]
    public void BundleTestInstantiatesTheBundlesMainAssetWithAListener()
    {
        Host.Reset();
        // Points Application.dataPath at an empty temporary folder for this run.
        FreshDataPath();
        var level = new GameObject("Level");
        Resources.Register("test.unity3d", level);
        new GameObject("Bundle").AddComponent<BundleTest>();
        // The clone appears only on the second frame. The listener goes on the copy and not on the
        // registered original.
        Host.Step(1);
        Assert.Null(GameObject.Find("Level(Clone)"));
        Host.Step(1);
        var copy = GameObject.Find("Level(Clone)");
        Assert.NotNull(copy.GetComponent<AudioListener>());
        Assert.Null(level.GetComponent<AudioListener>());
    }

    /// <summary>
    /// Adds a child of root with a two-point mesh, a material of the given shader and the given
    /// enabled state.
    /// </summary>
    static MeshRenderer Renderer(Transform root, string name, bool enabled, Shader shader)
    {
        var go = new GameObject(name);
        go.transform.parent = root;
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.one } };
        var r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(shader);
        r.enabled = enabled;
        return r;
    }

    /// <summary>
    /// Steps one frame at a time and records the renderer's enabled flag after each step, e.g.
    /// "010101".
    /// </summary>
    static string Run(MeshRenderer r, int frames)
    {
        string s = "";
        for (int i = 0; i < frames; i++) { Host.Step(1); s += r.enabled ? "1" : "0"; }
        return s;
    }

    [Fact]
    public void ManualRenderDrawsTheFirstEnabledRendererEveryOtherFrameUntilStopped()
    {
        Host.Reset();
        var root = new GameObject("Root").transform;
        var off = Renderer(root, "Off", false, Shader.Find("Diffuse"));
        var on = Renderer(root, "On", true, Shader.Find("Diffuse"));
        var manual = new ManualRender();
        manual.Start(root);
        Assert.Equal(default(Bounds), on.GetComponent<MeshFilter>().sharedMesh.bounds);
        // The enabled renderer is off on the first frame and then on every second frame.
        Assert.Equal("010101", Run(on, 6));
        manual.Stop();
        // One more frame off, then left on for good.
        Assert.Equal("0111", Run(on, 4));
        // The renderer that started disabled is never turned on.
        Assert.False(off.enabled);
    }

    [Fact]
    public void ManualRenderKeepsDrawingWhilePausedRetriesAFailedDrawAndEndsWhenDisabled()
    {
        Host.Reset();
        var root = new GameObject("Root").transform;
        var off = Renderer(root, "Off", false, Shader.Find("Diffuse"));
        var on = Renderer(root, "On", true, Shader.Find("Diffuse"));
        var manual = new ManualRender();
        manual.Start(root);
        Host.Step(1);
        // Pausing enables even the renderer that started disabled.
        manual.Pause(true);
        Assert.True(off.enabled);
        // While paused, the drawn renderer stays on every frame.
        Assert.Equal("1111", Run(on, 4));
        manual.Pause(false);
        Assert.Equal("0101", Run(on, 4));
        // A material with no shader makes the draw fail. The pattern still starts with one off
        // frame and then stays on.
        on.sharedMaterial = new Material((Shader)null);
        Assert.Equal("0111", Run(on, 4));
        // After Disable(true), the renderer switched off by hand stays off.
        manual.Disable(true);
        on.enabled = false;
        Assert.Equal("000", Run(on, 3));
    }
}
