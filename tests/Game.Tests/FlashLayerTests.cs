/*
 * Checks the keyframe animation parts. An Anim plays tracks whose nodes set an AnimLayer's
 * position, scale, shown sprite and alpha; patterns and overlays adjust these values, and commands
 * send messages or switch tracks. Scene builds the shared layout of an Atlas, an Anim, one layer
 * and a SpriteBatch, and the helpers make nodes and read private fields by reflection. Further
 * tests cover SpriteBatch sprite lists, glyph order, TextField quad layout, the loading screen's
 * fade and Dialog's single instance. Frame counts assume the same 1/60 s step, e.g. 15 frames =
 * 0.25 s.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class FlashLayerTests
{
    /// <summary>
    /// Counts OnCue messages, the name that the main track's q command sends.
    /// </summary>
    class Cue : MonoBehaviour { public int count; void OnCue() { count++; } }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Reads a private field by name, here SpriteBatch's internal sprite list.
    /// </summary>
    static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);

    /// <summary>
    /// Builds a keyframe at time t with an x position, a uniform x/y scale, a sprite index and an
    /// alpha.
    /// </summary>
    static AnimNode Node(float t, float x, int sprite, float a = 1f, float scale = 1f) =>
        new AnimNode { time = t, position = new Vector3(x, 0, 0), scale = new Vector3(scale, scale, 1), sprite = sprite, color = new Color(1, 1, 1, a) };

    // An anim (atlas + batch) with one layer whose sprites sit under "alnks" after one loading child.
    static (Anim anim, AnimLayer layer, Sprite[] sprites) Scene(params AnimTrack[] tracks)
    {
        new GameObject("mgr").AddComponent<UpdateMgr>();
        var root = new GameObject("ui");
        var atlas = root.AddComponent<Atlas>();
        atlas.symbols = new[] { new Symbol { name = "#a" }, new Symbol { name = "#b" }, new Symbol { name = "#c" } };
        var anim = root.AddComponent<Anim>();
        var layer = Child<AnimLayer>(root.transform, "L");
        layer.tracks = tracks;
        // One loading child comes before the sprites. In the tests below, node sprite 1 shows s1
        // and sprite 2 shows s2.
        layer.childCountForLoading = 1;
        var alnks = new GameObject("alnks").transform;
        alnks.parent = layer.transform;
        Child<Sprite>(alnks, "loading");
        var s1 = Child<Sprite>(alnks, "s1");
        var s2 = Child<Sprite>(alnks, "s2");
        s2.symbol = 1;
        // SpriteBatch is added last, after all the sprites exist.
        root.AddComponent<SpriteBatch>();
        return (anim, layer, new[] { s1, s2 });
    }

    /// <summary>
    /// A 2 s track: x is 1 at alpha 0.5 with sprite 1, then from 1 s x is 3 at scale 2 with sprite
    /// 2. The pattern pins sprite 2's alpha to 0.25. At 0.5 s q sends OnCue, and at 1.5 s s
    /// switches to the track named other.
    /// </summary>
    static AnimTrack MainTrack() => new AnimTrack
    {
        name = "main", length = 2f,
        nodes = new[] { Node(0f, 1f, 1, 0.5f), Node(1f, 3f, 2, 1f, 2f) },
        patterns = new[] { new AnimPattern { sprite = 2, alpha = new AnimationCurve(new Keyframe(0, 0.25f)) } },
        commands = new[] { new AnimCommand { time = 0.5f, command = "q", param = "OnCue" }, new AnimCommand { time = 1.5f, command = "s", param = "other" } },
    };

    /// <summary>
    /// A 1 s track that holds x at 7, then at 8 from 0.5 s, both with sprite 1.
    /// </summary>
    static AnimTrack OtherTrack() => new AnimTrack { name = "other", length = 1f, nodes = new[] { Node(0f, 7f, 1), Node(0.5f, 8f, 1) } };

    [Fact]
    public void LayerSamplesItsTrackAndSendsCommands()
    {
        Host.Reset();
        var (anim, layer, s) = Scene(MainTrack(), OtherTrack());
        var cue = anim.gameObject.AddComponent<Cue>();
        anim.PlayTrack(0, 1f, LoopType.Clamp);
        // At 0.25 s x is still 1: a node's values hold until the next key, with no interpolation.
        Host.Step(15);
        Assert.Equal(new Vector3(1, 0, 0), layer.transform.localPosition);
        Assert.True(s[0].visible);
        Assert.Equal(0.5f, s[0].alpha);
        Assert.False(s[1].visible);
        Assert.True(GameObject.Find("loading").activeSelf);
        // At 1.25 s the second node applies, and the pattern's 0.25 replaces the node's alpha for
        // sprite 2.
        Host.Step(60);
        Assert.Equal(new Vector3(3, 0, 0), layer.transform.localPosition);
        Assert.Equal(new Vector3(2, 2, 1), layer.transform.localScale);
        Assert.False(s[0].visible);
        Assert.True(s[1].visible);
        Assert.Equal(0.25f, s[1].alpha);
        Assert.Equal(1, cue.count);
        // By about 1.92 s the s command has switched to track 1, and the q cue was sent only once.
        Host.Step(40);
        Assert.Equal(1, anim.currentTrackIndex);
        Assert.Equal(1, cue.count);
    }

    [Fact]
    public void SpriteToggledOffStaysHiddenUntilToggledOn()
    {
        Host.Reset();
        var (anim, layer, s) = Scene(OtherTrack());
        anim.PlayTrack(0, 1f, LoopType.Loop);
        Host.Step(2);
        // A sprite toggled off stays hidden even though the track keeps selecting it.
        s[0].Toggle(false);
        Host.Step(5);
        Assert.False(s[0].visible);
        s[0].Toggle(true);
        Host.Step(1);
        Assert.True(s[0].visible);
    }

    [Fact]
    public void OverlaysFoldIntoTheRootAndAlpha()
    {
        Host.Reset();
        var (anim, layer, s) = Scene(MainTrack(), new AnimTrack { nodes = new[] { Node(0f, 10f, 0, 0.5f, 3f) } });
        // Installs track 1 as an overlay through the private mOverlays list.
        layer.GetType().GetField("mOverlays", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(layer, new System.Collections.Generic.List<AnimLayer.OverlayInfo> { new AnimLayer.OverlayInfo { track = 1 } });
        anim.PlayTrack(0, 1f, LoopType.Clamp);
        Host.Step(2);
        // Overlay values fold in: positions add (1 + 10 = 11), scales multiply (1 × 3) and alphas
        // multiply (0.5 × 0.5 = 0.25).
        Assert.Equal(new Vector3(11, 0, 0), layer.transform.localPosition);
        Assert.Equal(new Vector3(3, 3, 1), layer.transform.localScale);
        Assert.Equal(0.25f, s[0].alpha);
        layer.tracks[0].nodes[0].time = 1f; // no base key yet: the overlay alone places the root
        Host.Step(2);
        Assert.Equal(new Vector3(10, 0, 0), layer.transform.localPosition);
        layer.tracks[0].nodes[0].time = 0f;
        layer.RemoveOverlays();
        Host.Step(1);
        Assert.Equal(new Vector3(1, 0, 0), layer.transform.localPosition);
    }

    [Fact]
    public void LayersWithOneChildOrFewerTextsThanKeysAreSetUp()
    {
        Host.Reset();
        var root = new GameObject("ui");
        root.AddComponent<Atlas>().symbols = new Symbol[0];
        var anim = root.AddComponent<Anim>();
        var one = Child<AnimLayer>(root.transform, "one");
        one.tracks = new[] { OtherTrack() };
        // This layer has one direct sprite and no alnks container, yet it plays: track other puts
        // x at 7.
        Child<Sprite>(one.transform, "s");
        var texts = Child<AnimLayer>(root.transform, "texts");
        // Three text keys against only two TextFields must not break setup.
        texts.tracks = new[] { new AnimTrack { nodes = new[] { new AnimNode { text = "a" }, new AnimNode { text = "b" }, new AnimNode { text = "c" } } } };
        Child<TextField>(texts.transform, "t1");
        Child<TextField>(texts.transform, "t2");
        root.AddComponent<SpriteBatch>();
        anim.PlayTrack(0, 1f, LoopType.Clamp);
        Host.Step(1);
        Assert.Equal(7f, one.transform.localPosition.x);
    }

    [Fact]
    public void OverrideRoutinesDriveTheLayerUntilDeactivated()
    {
        Host.Reset();
        var track = new AnimTrack { name = "t", length = 1f, nodes = new[] { Node(0f, 0f, 1), Node(0.5f, 5f, 2) } };
        var (anim, layer, s) = Scene(track);
        anim.PlayTrack(0, 1f, LoopType.Clamp);
        // At 0.67 s the second key holds x at 5.
        Host.Step(40);
        Assert.Equal(5f, layer.transform.localPosition.x);
        layer.OverrideRewind();
        Host.Step(30);
        Assert.Equal(0f, layer.transform.localPosition.x);
        // Dropping the overrides returns to the clamped base track at 5.
        layer.DeactivateOverrides();
        Host.Step(1);
        Assert.Equal(5f, layer.transform.localPosition.x);
        layer.OverrideFreeze();
        Host.Step(40);
        Assert.Equal(5f, layer.transform.localPosition.x);
        // The frame counts fit a doubled playback rate: 10, 20 and 32 frames reach 0.33, 0.67 and
        // 1.07 s of track time. The last wraps to 0.07 in the 1 s track.
        layer.OverrideLoopForever(2f);
        Host.Step(10);
        Assert.Equal(0f, layer.transform.localPosition.x);
        Host.Step(10);
        Assert.Equal(5f, layer.transform.localPosition.x);
        Host.Step(12);
        Assert.Equal(0f, layer.transform.localPosition.x);
        layer.OverrideSeesaw();
        Host.Step(40);
        Assert.Equal(0f, layer.transform.localPosition.x);
        // Play restarts the base track. 20 frames (0.33 s) fall before the 0.5 s key, and 40
        // frames fall past it.
        layer.Play("t");
        Host.Step(20);
        Assert.Equal(0f, layer.transform.localPosition.x);
        Host.Step(20);
        Assert.Equal(5f, layer.transform.localPosition.x);
        layer.Hide();
        Assert.False(layer.gameObject.activeSelf);
        // Resetting while hidden shows neither sprite. After Unhide, the next frame shows sprite 2
        // again.
        layer.ResetNode(0f);
        Assert.False(s[0].visible || s[1].visible);
        layer.Unhide();
        Host.Step(1);
        Assert.True(s[1].visible);
    }

    [Fact]
    public void AnimTimeFollowsSpeedAndLoopType()
    {
        Host.Reset();
        var (anim, layer, _) = Scene(MainTrack(), OtherTrack());
        // Speed 2 for 0.8 s gives 1.6 s, which loops in the 1 s track to 0.6, past the 0.5 s key
        // at x 8.
        anim.PlayTrack(1, 2f, LoopType.Loop);
        Host.Step(48);
        Assert.Equal(0.6f, anim.currentTime, 3);
        Assert.Equal(8f, layer.transform.localPosition.x);
        // PingPong over 1.5 s reaches the end at 1 s and comes back to 0.5.
        anim.PlayTrack(1, 1f, LoopType.PingPong);
        Host.Step(90);
        Assert.Equal(0.5f, anim.currentTime, 3);
        // Clamp stops at the track's 1 s length.
        anim.PlayTrack(1, 1f, LoopType.Clamp);
        Host.Step(120);
        Assert.Equal(1f, anim.currentTime);
        anim.Reset(0f);
        Assert.Equal(0f, anim.currentTime);
    }

    [Fact]
    public void SpriteBatchOrdersItsSpritesAndReachesItsTextFields()
    {
        Host.Reset();
        var go = new GameObject("batch");
        go.AddComponent<Atlas>().symbols = new[] { new Symbol(), new Symbol(), new Symbol() };
        var b = Child<Sprite>(go.transform, "b"); b.symbol = 2;
        var root = new GameObject("spriteroot").transform; root.parent = go.transform;
        var a = Child<Sprite>(root, "a");
        var dup = Child<Sprite>(go.transform, "dup"); dup.symbol = 2;
        var far = Child<Sprite>(go.transform, "far"); far.symbol = 3;
        var text = Child<TextField>(go.transform, "text");
        var batch = go.AddComponent<SpriteBatch>();
        // b and dup both use symbol 2, and only dup stays in the list while a duplicate warning is
        // logged. far's symbol 3 lies past the three atlas symbols, so far is left out but stays
        // active.
        Assert.Equal(new[] { a, dup }, (Sprite[])Field(batch, "mSprites"));
        Assert.Contains("Warning: duplicate sprites added.", Host.Log);
        Assert.True(far.gameObject.activeSelf && a.gameObject.activeSelf);
        batch.SetCanvasSize(640, 480);
        Assert.Equal(640f, text.canvasWidth);
        Assert.True(a.gameObject.activeSelf);
        // Activate(false) turns off the batch's renderer.
        batch.Activate(false);
        Assert.False(go.GetComponent<MeshRenderer>().enabled);
        // After Reset the list is filled by hand: Add appends b, and Set puts far at index 1.
        batch.Reset();
        batch.Add(b);
        batch.Set(1, far);
        Assert.Equal(new[] { b, far }, (Sprite[])Field(batch, "mSprites"));
    }

    static FontAtlas Font()
    {
        var font = new GameObject("font").AddComponent<FontAtlas>();
        font.fontSize = 10;
        font.ascent = 5;
        // The glyphs are given out of letter order, so that SortGlyphs has work to do.
        font.glyphs = new[] {
            new Glyph { letter = "b", actualWidth = 6, u0 = 0.5f, u1 = 0.6f },
            new Glyph { letter = "a", actualWidth = 4, u0 = 0.1f, u1 = 0.2f },
            new Glyph { letter = " ", actualWidth = 2 },
        };
        font.SortGlyphs();
        return font;
    }

    [Fact]
    public void FontAtlasSortsGlyphsByLetter()
    {
        Host.Reset();
        Assert.Equal(new[] { " ", "a", "b" }, System.Array.ConvertAll(Font().glyphs, g => g.letter));
    }

    [Fact]
    public void TextFieldLaysOutQuadsForEachAlignment()
    {
        Host.Reset();
        var go = new GameObject("batch");
        go.AddComponent<Atlas>().symbols = new Symbol[0];
        var field = Child<TextField>(go.transform, "text");
        field.font = Font();
        // A field size of 20 over the atlas size of 10 doubles every glyph measure: ascent 5
        // becomes height 10, and widths 4 and 6 become 8 and 12.
        field.fontSize = 20;
        go.AddComponent<SpriteBatch>();
        Host.Step(1);
        Mesh mesh = field.GetComponent<MeshFilter>().mesh;

        field.DrawText("ab");
        // Two quads of six indices each.
        Assert.Equal(12, mesh.triangles.Length);
        Vector3[] v = mesh.vertices;
        Assert.Equal(new Vector3(0, 10, 0), v[0]);
        // Vertex 7 is a corner of the second quad at the end of the line, which is 8 + 12 = 20
        // wide.
        Assert.Equal(new Vector3(20, 0, 0), v[7]);
        Assert.Equal(0.4f, mesh.uv[0].x, 4);

        field.alignment = TextField.Alignment.Right;
        field.DrawText("ba");
        // Right alignment ends the line at 0, so the line starts at -20.
        Assert.Equal(new Vector3(-20, 10, 0), mesh.vertices[0]);
        Assert.Equal(new Vector3(0, 0, 0), mesh.vertices[7]);

        field.alignment = TextField.Alignment.Center;
        field.DrawText("ab");
        // Centred, the 20-wide line starts at -10.
        Assert.Equal(new Vector3(-10, 10, 0), mesh.vertices[0]);
        field.fixedWidth = true; // each cell is the atlas font's size wide
        field.DrawText("ab");
        // Fixed width makes two cells of 10 × 2 = 20, 40 wide in all, centred from -20.
        Assert.Equal(new Vector3(-20, 10, 0), mesh.vertices[0]);
        field.alignment = TextField.Alignment.Right;
        field.DrawText("ab");
        Assert.Equal(new Vector3(0, 0, 0), mesh.vertices[7]);
        field.fixedWidth = false;

        field.alignment = TextField.Alignment.Left;
        field.multilineLimit = 3;
        // Only the five letters get quads; the space and the newline do not.
        field.DrawText("ab ab\nb");
        v = mesh.vertices;
        Assert.Equal(5 * 4, v.Length);
        Assert.Equal(new Vector3(0, -10, 0), v[0]);
        Assert.Equal(new Vector3(0, 10, 0), v[8]);
        Assert.Equal(new Vector3(0, 20, 0), v[18]);
    }

    [Fact]
    public void LoadingUIShowsANewBackgroundAndFadesOut()
    {
        Host.Reset();
        var images = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
        Texture last = null;
        // Each of the four screens must pick a background other than the one shown last.
        for (int i = 0; i < 4; i++)
        {
            var go = new GameObject("loading");
            go.AddComponent<Atlas>().symbols = new[] { new Symbol { name = "#idle" } };
            var bg = Child<Sprite>(go.transform, "bg");
            go.AddComponent<SpriteBatch>();
            go.AddComponent<DebugUI>().ShowBuildInfo = true;
            var ui = go.AddComponent<LoadingUI>();
            ui.images = images;
            var fade = go.AddComponent<SpriteRenderer>();
            Host.Step(1);
            Assert.True(bg.visible);
            Assert.NotSame(last, go.GetComponent<MeshRenderer>().material.mainTexture);
            last = bg.texture;
            Assert.Same(last, go.GetComponent<MeshRenderer>().material.mainTexture);
            // Object here is UnityEngine.Object, since the file has no using System.
            if (i < 3) { Object.Destroy(go); continue; }
            // After two frames of transitionOut, the build info is hidden and the fade is partway.
            // 60 frames later the fade is done and the object is deactivated.
            ui.transitionOut = true;
            Host.Step(2);
            Assert.False(go.GetComponent<DebugUI>().ShowBuildInfo);
            Assert.InRange(fade.color.a, 0.01f, 0.99f);
            Host.Step(60);
            Assert.True(fade.color.a < 0.01f);
            Assert.False(go.activeSelf);
        }
    }

    [Fact]
    public void DialogKeepsTheNewestInstance()
    {
        Host.Reset();
        var first = new GameObject("d1").AddComponent<Dialog>();
        var second = new GameObject("d2").AddComponent<Dialog>();
        // When two exist, the newest instance is kept and an error is logged.
        Assert.Contains("Error: Two Dialog objects in scene!", Host.Log);
        // Destroying the older dialog leaves the static instance on the newer one; destroying the
        // newer one clears it.
        Object.Destroy(first.gameObject);
        Host.Step(1);
        var sInst = typeof(Dialog).GetField("sInst", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Same(second, sInst.GetValue(null));
        Object.Destroy(second.gameObject);
        Host.Step(1);
        Assert.Null(sInst.GetValue(null));
    }
}
