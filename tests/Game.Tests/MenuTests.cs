/*
 * Builds small UI scenes from GameObjects, Anims, AnimLayers and Sprites with the helper builders,
 * then drives them through Host.Step, Input and PlayerPrefs and checks visibility, sounds, stored
 * records and button events. Each test first calls Host.Reset so objects from an earlier test stay
 * out of the scene, then creates the managers (UpdateMgr, SoundManager and others) before the UI
 * that uses them. Many fixtures deactivate a GameObject, add components and assign fields, then
 * reactivate it, so that the fields are already set when the component's Awake and OnEnable run.
 * Shown finds the copy a UI component makes of its prefab, and most asserts read that copy, not
 * the prefab.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Makes a GameObject with the given name, parents it under parent (a null parent leaves it at
    /// the root) and returns the newly added component of type T.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The layer gets exactly one track named "t", one second long, holding the given nodes; with
    /// no nodes the track is empty.
    /// </summary>
    static AnimLayer Layer(Transform parent, string name, params AnimNode[] nodes)
    {
        var layer = Child<AnimLayer>(parent, name);
        layer.tracks = new[] { new AnimTrack { name = "t", length = 1f, nodes = nodes } };
        return layer;
    }

    /// <summary>
    /// Width and height default to 0; buttons and touch targets pass real sizes because hit boxes
    /// and cursor scales are taken from them.
    /// </summary>
    static Sprite Spr(Transform parent, string name, float w = 0, float h = 0)
    {
        var s = Child<Sprite>(parent, name);
        s.width = w; s.height = h;
        return s;
    }

    /// <summary>
    /// Each name becomes a Symbol in array order, so a sprite whose symbol is i refers to
    /// symbols[i]; every caller passes "-" first, which takes index 0.
    /// </summary>
    static Anim NewAnim(string name, Transform parent, params string[] symbols)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.AddComponent<Atlas>().symbols = symbols.Select(n => new Symbol { name = n }).ToArray();
        return go.AddComponent<Anim>();
    }

    /// <summary>
    /// Binds a new sprite under the anim to symbol index symbol; in MapUI this gives "#star1"
    /// through "#blueline" (indices 1 to 5) a sprite each, which ui.sprite later finds by name.
    /// </summary>
    static Sprite Sym(Anim anim, string name, int symbol) { var s = Spr(anim.transform, name); s.symbol = symbol; return s; }

    /// <summary>
    /// Button and label layer names for the map; MapUI also adds a "_shadow" copy of each "lbl"
    /// name except lbl_blackjack and lbl_cards_shadow.
    /// </summary>
    static readonly string[] kLayers = { "Btn_BuyFullGame", "Btn_Continue", "Btn_Customize", "Btn_IntroMovie", "Btn_Quit", "Btn_Settings", "lbl_apple", "lbl_atrium", "lbl_balloons", "lbl_bank", "lbl_blackjack", "lbl_castle", "lbl_construction", "lbl_factory", "lbl_farm", "lbl_forest", "lbl_garden", "lbl_hedge", "lbl_isotope", "lbl_la_piscina", "lbl_light", "lbl_maglite", "lbl_museum", "lbl_nuke", "lbl_observatory", "lbl_pond", "lbl_power", "lbl_prison", "lbl_rooftop", "lbl_suzanne", "lbl_wind", "lbl_cards_shadow" };

    // The level-select map: 27 planets (each its own anim with hit-area markers), stars, labels and menu buttons.
    static Anim MapUI()
    {
        // The managers go in before the map so they already exist when LevelSelectView,
        // LevelSlotView or PauseUI is built on top of it.
        new GameObject("mgr").AddComponent<UpdateMgr>();
        var sm = new GameObject("sm").AddComponent<SoundManager>();
        // Seven AudioSources on one object; the tests read
        // GetComponents<AudioSource>()[(int)UiSfx.X], so a UiSfx value is an index into this list.
        sm.sounds = Enumerable.Range(0, 7).Select(i => sm.gameObject.AddComponent<AudioSource>()).ToArray();
        new GameObject("loc").AddComponent<LocalizationManager>().keys = new string[0];
        var ui = NewAnim("ui", null, "-", "#star1", "#star2", "#star3", "#cordy_head", "#blueline");
        for (int i = 1; i <= 5; i++) Sym(ui, "sym" + i, i);
        // For each of the 27 planets: two star-state sprites on the map, and a planet anim holding
        // the planet sprite, an empty-star sprite and two marker layers.
        for (int i = 1; i <= 27; i++)
        {
            Spr(ui.transform, "l" + i + "_1"); Spr(ui.transform, "l" + i + "_0");
            var planet = NewAnim("planet" + i, ui.transform, "-");
            Spr(planet.transform, "LevelPlanet" + i); Spr(planet.transform, "EmptyStar1");
            // The point marker at (10, 20) and the dimensions marker at (40, 30) give planet 7 the
            // touch box Rect(-10, 5, 40, 30) asserted below: 10 - 40/2 = -10 and 20 - 30/2 = 5.
            Layer(planet.transform, "HIT_AREA_POINT", new AnimNode { position = new Vector3(10, 20, 0) });
            Layer(planet.transform, "HIT_AREA_DIMENSIONS", new AnimNode { position = new Vector3(40, 30, 0) });
            planet.gameObject.AddComponent<SpriteBatch>();
        }
        foreach (var name in kLayers.Concat(kLayers.Where(n => n.StartsWith("lbl") && n != "lbl_blackjack" && n != "lbl_cards_shadow").Select(n => n + "_shadow")))
        {
            // Button layers get one node that shows sprite 1; label layers get an empty track.
            var layer = name.StartsWith("Btn") ? Layer(ui.transform, name, new AnimNode { sprite = 1 }) : Layer(ui.transform, name);
            // A 200 by 80 sprite centred on the layer gives the continue button its touch box
            // Rect(-100, -40, 200, 80).
            if (name.StartsWith("Btn")) Spr(layer.transform, name, 200, 80);
        }
        // Btn_Quit alone gets a second, larger 220 by 90 sprite as a child of its layer.
        Spr(ui.GetComponentsInChildren<AnimLayer>().First(l => l.name == "Btn_Quit").transform, "Btn_Quit_Hi", 220, 90);
        ui.gameObject.AddComponent<SpriteBatch>();
        return ui;
    }

    [Fact]
    public void LevelSelectViewBuildsTheMap()
    {
        Host.Reset();
        var ui = MapUI();
        QualitySettingsManager.qualitySettings.renderMode = RenderMode.HD;
        var view = new LevelSelectView(ui);

        // Once the view is built, every planet's star-state sprites and planet sprite are hidden.
        Assert.All(Enumerable.Range(1, 27), i => Assert.False(ui.Get("l" + i + "_1").visible || ui.Get("l" + i + "_0").visible || ui.Get("LevelPlanet" + i).visible));
        // The 27 planet entries come first, then 5 more entries.
        Assert.Equal(27 + 5, view.selectInfos.Length);
        // Entries are zero-based, so index 6 is planet 7, and its tag "6" is that index as a
        // string.
        var planet7 = view.selectInfos[6];
        Assert.Same(ui.Get("LevelPlanet7"), planet7.button);
        Assert.Equal(new Rect(-10, 5, 40, 30), planet7.touchBox);
        Assert.Equal("6", planet7.tag);
        // The handler acts on the GameObject it is given: planet 7's handler called with planet
        // 3's object shows planet 3 and plays the hover sound.
        planet7.onButtonPress(ui.Get("LevelPlanet3").gameObject);
        Assert.True(ui.Get("LevelPlanet3").visible);
        Assert.True(GameObject.Find("sm").GetComponents<AudioSource>()[(int)UiSfx.UiSelectableHover].isPlaying);

        Assert.True(ui.Get("Btn_Customize").visible && ui.Get("Btn_Continue").visible && !ui.Get("Btn_BuyFullGame").visible);
        Assert.Equal(new Rect(-100, -40, 200, 80), view.uibtn_continue.touchBox);
        Assert.Equal(UiSfx.ButtonQuit, view.uibtn_quit.buttonSfx());
        Assert.False(view.uibtn_quit.sprites[0].visible);
        // select_btn_setting wraps the same ButtonInfo object as uibtn_setting, not a copy.
        Assert.Same(view.uibtn_setting, view.select_btn_setting.buttonInfo);

        // A touch ending on the continue button clicks it and plays its sound.
        Host.Step(1);
        var continueLayer = ui.GetLayer("Btn_Continue");
        continueLayer.transform.position = new Vector3(300, 300, 0);
        // With the layer at (300, 300) and its 200 by 80 box centred there, the box spans x 200 to
        // 400 and y 260 to 340, so the ending touch at (350, 310) lands inside it.
        Input.SetTouches(new Touch { position = new Vector2(350, 310), phase = TouchPhase.Ended });
        Host.Step(1);
        Assert.True(view.uibtn_continue.clicked);
        Assert.True(GameObject.Find("sm").GetComponents<AudioSource>()[(int)UiSfx.ButtonPlay].isPlaying);
    }

    [Fact]
    public void LevelSlotsShowStarsAndHeadFromTheirRecords()
    {
        Host.Reset();
        var ui = MapUI();
        // The slot is built for the map with tag "4"; the star and head sprites it drives are the
        // shared symbol sprites read below.
        var slot = new LevelSlotView(ui, "4");
        var head = ui.sprite("#cordy_head");
        var stars = new[] { ui.sprite("#star1"), ui.sprite("#star2"), ui.sprite("#star3") };

        // Purchasable but not yet purchased, so RefreshHub leaves the slot non-interactible.
        slot.levelData = new LevelData { levelName = "pond", purchasable = true };
        // The stars record is stored under the level name followed by kStarsKey; a value of 2
        // shows the first two of the three stars.
        PlayerPrefs.SetInt("pond" + ResultUI.kStarsKey, 2);
        // The last-played level matches this slot's level, so the head marker is shown.
        PlayerPrefs.SetString(ResultUI.kLastLevelKey, "pond");
        // Set beforehand so the test can check that RefreshHub clears a pending click.
        slot.uiButton.clicked = true;
        slot.RefreshHub();
        Assert.Equal(new[] { true, true, false }, stars.Select(s => s.visible));
        Assert.True(head.visible);
        Assert.False(slot.interactible);
        Assert.False(slot.uiButton.clicked);

        slot.levelData.isPurchased = true;
        // With the level purchased the slot becomes interactible, and a different last level hides
        // the head.
        PlayerPrefs.SetString(ResultUI.kLastLevelKey, "farm");
        slot.RefreshHub();
        Assert.True(slot.interactible);
        Assert.False(head.visible);

        slot.SetNone();
        Assert.True(stars.All(s => !s.visible) && !slot.interactible && slot.levelData == null);
        // A refresh after SetNone leaves the slot with no level data.
        slot.RefreshHub();
        Assert.Null(slot.levelData);
    }

    [Fact]
    public void ResultFlowRecordsStarsAndHidesUnearnedOnes()
    {
        Host.Reset();
        new GameObject("mgr").AddComponent<UpdateMgr>();
        var cordy = new GameObject("Cordy");
        cordy.SetActive(false);
        var status = cordy.AddComponent<CordyStatus>();
        cordy.AddComponent<Cordy>();
        cordy.SetActive(true);
        // 12 gears against a goal of 10 and 100 seconds against a goal of 60 seconds: the gear
        // star is shown and the time star is not.
        status.gearCount = 12;
        status.playSeconds = 100f;

        var prefab = NewAnim("result", null, "-");
        foreach (var n in new[] { "GearStar1", "TimeStar1", "Ribbon" })
        {
            // Each result layer has two nodes and two child sprites to show.
            var l = Layer(prefab.transform, n, new AnimNode { sprite = 1 }, new AnimNode { sprite = 2 });
            Spr(l.transform, "a"); Spr(l.transform, "b");
        }
        prefab.gameObject.AddComponent<SpriteBatch>();

        var go = new GameObject("resultUI");
        // Kept inactive until resultPrefab, level and all five sounds are assigned.
        go.SetActive(false);
        var ui = go.AddComponent<ResultUI>();
        ui.resultPrefab = prefab;
        ui.level = new LevelData { levelName = "farm", goalCollection = 10, goalTime = 60 };
        // Each call adds another AudioSource to the same object, so each sound field gets its own
        // source.
        AudioSource A() => go.AddComponent<AudioSource>();
        ui.transitionIn = A(); ui.starSound1 = A(); ui.starSound2 = A(); ui.starSound3 = A(); ui.ribbonSound = A();
        go.SetActive(true);
        Host.Step(3);

        // Layers that belong to the prefab or are inactive are left out, so only the active layers
        // of the shown copy count.
        var shown = UnityEngine.Object.FindObjectsOfType<AnimLayer>().Where(l => l.anim != prefab && l.gameObject.activeInHierarchy).Select(l => l.name).ToArray();
        Assert.Contains("GearStar1", shown);
        Assert.DoesNotContain("TimeStar1", shown);
        Assert.Contains("Ribbon", shown);
        // The result flow writes the star count 2 to PlayerPrefs under the level name followed by
        // kStarsKey.
        Assert.Equal(2, PlayerPrefs.GetInt("farm" + ResultUI.kStarsKey));
        Assert.True(ui.transitionIn.isPlaying);
        // After 70 more frames the second star sound plays and the third does not, in line with
        // the two stars stored.
        Host.Step(70);
        Assert.True(ui.starSound2.isPlaying);
        Assert.False(ui.starSound3.isPlaying);
    }

    [Fact]
    public void ArrowsShowHideAndPause()
    {
        Host.Reset();
        var arrows = new GameObject("arrows").AddComponent<ArrowsUI>();
        // HideArrows and ShowArrows toggle the component's enabled flag; both are called with null
        // here.
        arrows.HideArrows(null);
        Assert.False(arrows.enabled);
        arrows.ShowArrows(null);
        Assert.True(arrows.enabled);
        arrows.OnPause();
        Assert.False(arrows.enabled);
    }

    /// <summary>
    /// Nodes n gets sprite indices 1 to n, so sprite 0 is never used by these tracks.
    /// </summary>
    static AnimNode[] Nodes(int n) => Enumerable.Range(1, n).Select(i => new AnimNode { sprite = i }).ToArray();

    /// <summary>
    /// The physics, status, input and four movement components are added while the object is
    /// inactive, Cordy last, and all of them wake together on SetActive(true).
    /// </summary>
    static Cordy Robot()
    {
        var go = new GameObject("Cordy");
        go.SetActive(false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<CordyStatus>();
        go.AddComponent<CordyInput>();
        go.AddComponent<CordyJump>(); go.AddComponent<CordyHang>(); go.AddComponent<CordyPull>(); go.AddComponent<CordySwing>();
        var cordy = go.AddComponent<Cordy>();
        go.SetActive(true);
        return cordy;
    }

    // The HUD prefab: digit glyphs, the gear text's five slots, the charge icons and the parts that toggle.
    static HUD NewHUD(bool showTime = true)
    {
        var prefab = NewAnim("hud", null, "-");
        // Eleven nodes, one for each glyph sprite below.
        var digits = Layer(prefab.transform, "Digits", Nodes(11));
        int symbol = 0;
        // Glyphs "0" to "9" then a space get symbols 1 to 11 in order, so digit d has symbol d +
        // 1: "3" has 4, as asserted later.
        foreach (char c in "0123456789 ") Spr(digits.transform, "hud:n_" + c).symbol = ++symbol;
        // The gear count is drawn through this TextField, kept disabled, under the "GearNumbers"
        // layer.
        var gears = Child<TextField>(Layer(prefab.transform, "GearNumbers").transform, "Gears");
        gears.enabled = false;
        // Five slot sprites, one per character the gear count can show.
        for (int i = 0; i < 5; i++) Spr(gears.transform, "n_?");
        foreach (var n in new[] { "GearIcon", "TimeElement", "MapButton", "JumpIcon" })
        {
            var layer = Layer(prefab.transform, n, Nodes(2));
            Spr(layer.transform, n + "1"); Spr(layer.transform, n + "2");
        }
        // Four named charge tracks, each 0.1 seconds long with 13 nodes.
        var charges = Child<AnimLayer>(prefab.transform, "Charges");
        charges.tracks = new[] { "HUD_Charge", "HUD_Discharge", "HUD_Full_1_Read", "HUD_Full_2_Full_1_Read" }
            .Select(n => new AnimTrack { name = n, length = 0.1f, nodes = Nodes(13) }).ToArray();
        // Charge0 to Charge6 and Empty0 to Empty5 give 13 sprites, one for each of the 13 nodes.
        for (int i = 0; i <= 6; i++) Spr(charges.transform, "Charge" + i);
        for (int i = 0; i < 6; i++) Spr(charges.transform, "Empty" + i);
        prefab.gameObject.AddComponent<SpriteBatch>();

        var go = new GameObject("hudUI");
        go.SetActive(false);
        var hud = go.AddComponent<HUD>();
        hud.hudPrefab = prefab;
        hud.showTime = showTime;
        go.SetActive(true);
        return hud;
    }

    /// <summary>
    /// Returns the first Anim other than the prefab whose name starts with the prefab's name; each
    /// test makes one copy per prefab, so that is the shown UI.
    /// </summary>
    static Anim Shown(Anim prefab) => UnityEngine.Object.FindObjectsOfType<Anim>().First(a => a != prefab && a.name.StartsWith(prefab.name));

    [Fact]
    public void HudShowsGearsChargeAndHides()
    {
        Host.Reset();
        new GameObject("achievements").AddComponent<AchievementManager>();
        var status = Robot().GetComponent<CordyStatus>();
        var hud = NewHUD(showTime: false);
        var ui = Shown(hud.hudPrefab);
        // The HUD copy has one TextField, the gear field, and its chars are the five slot sprites.
        var slots = ui.GetComponentsInChildren<TextField>().Single().chars;
        // showTime false hides TimeElement, while the other toggled parts stay visible.
        Assert.False(ui.GetLayer("TimeElement").visible);
        Assert.True(ui.GetLayer("GearIcon").visible && ui.GetLayer("JumpIcon").visible && ui.GetLayer("MapButton").visible);

        // Above 2400 gears the count is divided by 9 before the threshold: 2700 unlocks nothing.
        status.gearCount = 2700;
        Host.Step(1);
        // Slots run from the units digit up: 2700 reads 0, 0, 7, 2 and then a blank in the fifth
        // slot.
        Assert.Equal(new[] { "hud:n_0", "hud:n_0", "hud:n_7", "hud:n_2", "hud:n_ " }, slots.Select(c => c.name));
        Assert.Equal(0, PlayerPrefs.GetInt("Beef"));

        // Only changed digits are redrawn: the tens slot keeps a marked symbol.
        slots[1].symbol = 99;
        // 1305 reads 5, 0, 3, 1 and a blank; the tens digit stays 0 as in 2700, so slot 1 keeps
        // the marked 99, while the hundreds digit changes from 7 to 3 and slot 2 gets symbol 4.
        status.gearCount = 1305;
        Host.Step(1);
        Assert.Equal(new[] { "hud:n_5", "hud:n_0", "hud:n_3", "hud:n_1", "hud:n_ " }, slots.Select(c => c.name));
        Assert.Equal(99, slots[1].symbol);
        Assert.Equal(4, slots[2].symbol);
        // 1305 raises the "Beef" preference to 1 where 2700 left it at 0.
        Assert.Equal(1, PlayerPrefs.GetInt("Beef"));

        // Full charge shows the full icon; a discharge then runs the (finite) loop to its end.
        var icon = ui.GetLayer("JumpIcon").GetSpriteRenderer();
        status.chargeCount = 6;
        Host.Step(2);
        // After two frames at six charges the jump icon shows the Charge6 sprite.
        Assert.Equal("Charge6", icon.name);
        // A discharge followed at once by a charge leaves no discharge queued after one frame.
        status.Discharge(1);
        status.Charge(1);
        Host.Step(1);
        Assert.False(status.DischargeQueued);
        status.Discharge(1);
        Host.Step(1);
        Assert.False(status.DischargeQueued);
        Assert.Equal("Charge6", icon.name);

        // Editing the loadout or filtering layers fades the HUD out.
        Host.Step(30);
        // After 30 more frames GearIcon is at full alpha.
        Assert.Equal(1f, ui.GetLayer("GearIcon").alpha);
        Game.Instance.EditingLoadout = true;
        // At 60 steps per second of play time, as the host test shows, this is one second, by
        // which the HUD has faded fully out.
        Host.Step(60);
        Assert.Equal(0f, ui.GetLayer("GearIcon").alpha);
        Game.Instance.EditingLoadout = false;
        Host.Step(60);
        Assert.Equal(1f, ui.GetLayer("GearIcon").alpha);
        Game.VisibleLayers = Game.Layers.World;
        Host.Step(60);
        // VisibleLayers is put back before the alpha is read, with no frame in between, so the
        // value read is the faded-out 0.
        Game.VisibleLayers = Game.Layers.Everything;
        Assert.Equal(0f, ui.GetLayer("GearIcon").alpha);
    }

    // Touch controls: WalkR at x 100, JumpJ at 300, DropA at 500, pull-up buttons with Press/Release tracks.
    static ControlUI Controls(System.Collections.Generic.List<(ControlUI.ButtonName, bool)> events)
    {
        new GameObject("gom").AddComponent<GameObjectManager>();
        new GameObject("mgr").AddComponent<UpdateMgr>();
        var prefab = NewAnim("arrows", null, "-");
        // x starts at 100 and steps by 200, so PullUpLJ sits at 700 and PullUpRJ at 900, all at y
        // 100.
        int x = 100;
        foreach (var n in new[] { "WalkR", "JumpJ", "DropA", "PullUpLJ", "PullUpRJ" })
        {
            var layer = Layer(prefab.transform, n, new AnimNode { sprite = 1, position = new Vector3(x, 100, 0) }, new AnimNode { sprite = 2, position = new Vector3(x, 100, 0) });
            // Press and Release are added after "t" and share its nodes, so their track indices
            // are 1 and 2; a trackOverride of 2 below means Release.
            layer.tracks = layer.tracks.Concat(new[] { "Press", "Release" }.Select(t => new AnimTrack { name = t, length = 1f, nodes = layer.tracks[0].nodes })).ToArray();
            // The 80 by 80 sprites make each button's touch area span its x plus or minus 40.
            Spr(layer.transform, n + "_a", 80, 80).alpha = 1f; Spr(layer.transform, n + "_b", 80, 80).alpha = 1f;
            x += 200;
        }
        prefab.gameObject.AddComponent<SpriteBatch>();
        var go = new GameObject("controls");
        go.SetActive(false);
        var ui = go.AddComponent<ControlUI>();
        ui.arrowsPrefab = prefab;
        go.SetActive(true);
        // Subscribed after activation, so the list only holds events from later frames.
        ui.onButton += (n, pressed) => events.Add((n, pressed));
        return ui;
    }

    /// <summary>
    /// Sets one touch at y 100, level with the buttons, runs one frame, then clears the touches so
    /// later frames see none.
    /// </summary>
    static void Touch(int finger, float x, TouchPhase phase)
    {
        Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, 100), phase = phase });
        Host.Step(1);
        Input.SetTouches();
    }

    /// <summary>
    /// Returns the pressed flag of the latest event for that button; Last throws if the list has
    /// none.
    /// </summary>
    static bool Pressed(System.Collections.Generic.List<(ControlUI.ButtonName, bool)> events, ControlUI.ButtonName name) => events.Last(e => e.Item1 == name).Item2;

    [Fact]
    public void ControlsPressReleaseAndHide()
    {
        Host.Reset();
        var events = new System.Collections.Generic.List<(ControlUI.ButtonName, bool)>();
        Robot();
        var ui = Controls(events);
        // Two frames let the controls settle before the event list is cleared.
        Host.Step(2);

        // Every frame the buttons report in the written order.
        events.Clear();
        Host.Step(1);
        // The list also holds buttons with no layer in the prefab, such as WalkL and GrabA.
        Assert.Equal("PullUpLJ PullUpRJ WalkL WalkR GrabA PushL PushR JumpJ PullL PullR DropA HighlightL HighlightR HighlightA HighlightJ HintL HintR HintA HintJ EnterDoorA ShootCordA ThrowA",
            string.Join(" ", events.Select(e => e.Item1)));

        // A touch ending on WalkR presses it; the same finger moving off releases it.
        Touch(1, 110, TouchPhase.Ended);
        Assert.True(Pressed(events, ControlUI.ButtonName.WalkR));
        Assert.False(Pressed(events, ControlUI.ButtonName.JumpJ));
        // x 1000 is past every button, the last ending at 940.
        Touch(1, 1000, TouchPhase.Moved);
        Assert.False(Pressed(events, ControlUI.ButtonName.WalkR));

        // A canceled touch is settled before the frame's button pass: it presses DropA at once.
        Touch(2, 500, TouchPhase.Canceled);
        Assert.True(Pressed(events, ControlUI.ButtonName.DropA));

        // A canceled touch lets go of the button it holds.
        Touch(4, 300, TouchPhase.Ended);
        // Finger 4 first presses JumpJ at 300, then its cancel lets JumpJ go.
        Touch(4, 300, TouchPhase.Canceled);
        Assert.False(Pressed(events, ControlUI.ButtonName.JumpJ));

        // Hidden controls take no press.
        ui.SetControlsHiddenState(true);
        // Hiding the controls also turns off Input.multiTouchEnabled.
        Assert.False(Input.multiTouchEnabled);
        Touch(3, 300, TouchPhase.Ended);
        Assert.False(Pressed(events, ControlUI.ButtonName.JumpJ));
    }

    [Fact]
    public void RobotWalksByKeysAndTouchWithTheControlsShown()
    {
        Host.Reset();
        // Here the controls are built before the robot, which comes from the CordyTests builder
        // and is renamed "Cordy".
        var ui = Controls(new System.Collections.Generic.List<(ControlUI.ButtonName, bool)>());
        var cordy = CordyTests.Robot();
        cordy.name = "Cordy";
        Input.SetKey(KeyCode.RightArrow, true);
        Host.Step(20);
        Assert.True(cordy.playerVelocity.x > 1f);
        Input.SetKey(KeyCode.RightArrow, false);
        // A touch begun at (100, 50) and then held for 40 frames gives the robot a negative x
        // velocity.
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(100, 50), phase = TouchPhase.Began });
        Host.Step(1);
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(100, 50), phase = TouchPhase.Stationary });
        Host.Step(40);
        Assert.True(cordy.playerVelocity.x < -1f);
        Assert.True(Shown(ui.arrowsPrefab).visible);
    }

    [Fact]
    public void PauseUIShowsTheLevelChooserAndRefreshesItsSlots()
    {
        Host.Reset();
        var go = new GameObject("pause");
        go.SetActive(false);
        // The map from MapUI is assigned as the prefab while the pause object is inactive.
        go.AddComponent<PauseUI>().levelChooserPrefab = MapUI();
        go.SetActive(true);
        Host.Step(1);
        var map = Shown(go.GetComponent<PauseUI>().levelChooserPrefab);
        // The chooser copy shows Continue and hides the planets, as LevelSelectView does.
        Assert.True(map.Get("Btn_Continue").visible && !map.Get("LevelPlanet1").visible);
        map.sprite("#star1").visible = true;
        Host.Step(1);
        // The star forced visible is hidden again after one frame, so the slots are refreshed
        // every frame.
        Assert.False(map.sprite("#star1").visible);
    }

    [Fact]
    public void ControlStatesClearPressesAndMovementPulsesPickASide()
    {
        Host.Reset();
        var events = new System.Collections.Generic.List<(ControlUI.ButtonName, bool)>();
        Robot();
        var ui = Controls(events);
        Host.Step(2);

        // From Standard a hang keeps the presses; from a can-grab state it resets them first.
        ui.SetState(ControlUI.State.Standard);
        // The touch at x 300 presses JumpJ while the state is Standard.
        Touch(1, 300, TouchPhase.Ended);
        ui.SetState(ControlUI.State.HangL);
        Host.Step(1);
        Assert.True(Pressed(events, ControlUI.ButtonName.JumpJ));
        ui.SetState(ControlUI.State.CanGrabR);
        ui.SetState(ControlUI.State.HangR);
        Host.Step(1);
        Assert.False(Pressed(events, ControlUI.ButtonName.JumpJ));

        // A movement pulse to the right plays Release on PullUpRJ only; to the left on both.
        var arrows = Shown(ui.arrowsPrefab);
        ui.EnablePulse(ControlUI.PulseType.Movement);
        Input.SetAxis("Horizontal", 1f);
        Host.Step(1);
        // Index 2 is the Release track added in Controls.
        Assert.Equal(2, arrows.GetLayer("PullUpRJ").trackOverride.Value);
        Assert.False(arrows.GetLayer("PullUpLJ").trackOverride.HasValue);
        Input.SetAxis("Horizontal", -1f);
        // Two frames after turning the axis left, PullUpLJ also has Release as its override.
        Host.Step(2);
        Assert.Equal(2, arrows.GetLayer("PullUpLJ").trackOverride.Value);
    }

    /// <summary>
    /// One layer "l" whose tracks take the given names in order, so currentTrackIndex n is the nth
    /// name counting from 0: for tapUI, "default" is 0 and "pressed" is 1.
    /// </summary>
    static Anim States(string name, params string[] tracks)
    {
        var anim = NewAnim(name, null, "-");
        var layer = Layer(anim.transform, "l", Nodes(2));
        layer.tracks = tracks.Select(t => new AnimTrack { name = t, length = 1f, nodes = Nodes(2) }).ToArray();
        Spr(layer.transform, "a"); Spr(layer.transform, "b");
        anim.gameObject.AddComponent<SpriteBatch>();
        return anim;
    }

    [Fact]
    public void TitleStartsItsEndingAfterAStopTrigger()
    {
        Host.Reset();
        var cam = new GameObject("cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<CordyCamera>();
        var cordy = Robot();
        cordy.gameObject.tag = "Cordy";
        var planet = new GameObject("Title Planet");
        // The "Map Planet" spin under "Title Planet" starts enabled; the ending turns it off.
        Child<SpinFX>(planet.transform, "Map Planet").enabled = true;
        var music = new GameObject("music");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicPlayer>();
        var tuto = new GameObject("tuto").AddComponent<TutoDisplay>();
        tuto.hammerPrompt = States("hammer", "none", "over");

        var go = new GameObject("title");
        go.SetActive(false);
        var title = go.AddComponent<Title>();
        title.stopTrigger = Child<PlayerTrigger>(go.transform, "stop");
        title.fullStopTrigger = Child<PlayerTrigger>(go.transform, "fullStop");
        title.platforms = Child<PlatformInterpolator>(go.transform, "platforms").transform;
        var lift = title.platforms.GetComponent<PlatformInterpolator>();
        // The lift does not move on start, has an offset of (0, 4, 0) and runs 0.5 seconds; 40
        // frames at 60 per second is about 0.67 seconds, enough for it to arrive.
        lift.playOnStart = false; lift.offset = new Vector3(0, 4, 0); lift.duration = 0.5f;
        title.antigravSpin = Child<SpinFX>(go.transform, "antigrav");
        title.endingMusic = new AudioClip("ending", 10f);
        // Each prompt sound gets its own child source with a one-second clip.
        AudioSource Sfx(string n) { var a = Child<AudioSource>(go.transform, n); a.clip = new AudioClip(n, 1f); return a; }
        title.pressStartSfx = Sfx("press"); title.pressedStartSfx = Sfx("pressed");
        title.tapUI = States("tap", "default", "pressed");
        go.SetActive(true);
        Host.Step(2);

        // Before a stop trigger, Start only plays the prompt feedback.
        Input.SetKey(KeyCode.Return, true);
        Host.Step(1);
        Input.SetKey(KeyCode.Return, false);
        Host.Step(1);
        Assert.True(title.pressStartSfx.isPlaying);
        Assert.Equal(0, title.tapUI.currentTrackIndex);
        Assert.False(music.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(Vector3.zero, title.platforms.localPosition);

        // Sends OnTriggerEnter with the robot's collider to the stop trigger, so the next Return
        // starts the ending instead of only the prompt.
        title.stopTrigger.SendMessage("OnTriggerEnter", cordy.GetComponent<Collider>());
        Input.SetKey(KeyCode.Return, true);
        Host.Step(1);
        Assert.True(title.pressedStartSfx.isPlaying);
        Assert.Equal(1, title.tapUI.currentTrackIndex);
        Assert.Equal(1, tuto.hammerPrompt.currentTrackIndex);
        var source = music.GetComponent<AudioSource>();
        // The music source switches to the ending clip and plays it at volume 1.
        Assert.True(source.isPlaying && source.clip == title.endingMusic && source.volume == 1f);
        Assert.False(planet.GetComponentInChildren<SpinFX>().enabled);
        Assert.NotNull(title.antigravSpin.GetComponent<CamDirSpinFX>());
        // The robot is sent to the platforms' position.
        Assert.Equal(title.platforms.position, cordy.motion.targetPosition);
        Host.Step(40);
        Assert.Equal(new Vector3(0, 4, 0), title.platforms.localPosition);
        Assert.Same(cordy.transform, Cameras.main.attribs.target);

        // The lift-off raises the camera look target 2 up by its third second.
        var liftUp = typeof(Title).GetMethod("LiftUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        title.StartCoroutine((System.Collections.IEnumerator)liftUp.Invoke(title, new object[] { title.antigravSpin.transform, 0f, 0f }));
        // 200 frames is about 3.3 seconds of play time, past the third second.
        Host.Step(200);
        Assert.Equal(2f, cordy.lookRequest.y, 3);
    }

    /// <summary>
    /// Holds the key for one frame, releases it, then waits 30 frames so the cursor can settle.
    /// </summary>
    static void Press(KeyCode key) { Input.SetKey(key, true); Host.Step(1); Input.SetKey(key, false); Host.Step(30); }

    [Fact]
    public void SelectionCursorFollowsTargetsRunsMenusAndNestsRenderingSwitches()
    {
        Host.Reset();
        new GameObject("mgr").AddComponent<UpdateMgr>();
        // Four corner symbols, bound to bracket sprites 1 to 4 just below.
        var prefab = NewAnim("cursor", null, "-", "#downleft", "#downright", "#upright", "#upleft");
        for (int i = 1; i <= 4; i++) Sym(prefab, "bracket" + i, i);
        foreach (var n in new[] { "#sprite", "#frame" })
        {
            var atlas = Child<Atlas>(prefab.transform, n);
            atlas.symbols = new Symbol[0];
            atlas.gameObject.AddComponent<SpriteBatch>();
        }
        // The prefab carries a BracketLoop animation clip one second long.
        prefab.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("BracketLoop", 1f), "BracketLoop");
        prefab.gameObject.AddComponent<SpriteBatch>();
        var go = new GameObject("SelectionUI");
        go.SetActive(false);
        go.AddComponent<SelectionUI>().prefab = prefab;
        go.SetActive(true);
        // The Menu entry of SelectionUI.Inst; its transform is the one whose scale and position
        // are checked.
        var fx = SelectionUI.Inst[SelectionUI.Index.Menu];
        var mover = fx.transform;

        // A sprite target: the cursor takes its size and pops out by a quarter.
        var target = Spr(null, "target", 40, 20);
        fx.MoveTo(target);
        Host.Step(30);
        // The 40 by 20 target times 1.25 gives 50 by 25, and z goes from 1 to 1.25.
        Assert.Equal(new Vector3(50, 25, 1.25f), mover.localScale);
        Assert.True(target.visible);
        // A rectangle: the cursor glides there and takes its size.
        fx.MoveTo(new Vector3(300, 200, 0), new Vector3(80, 60, 1));
        Host.Step(30);
        Assert.Equal(new Vector3(300, 200, 0), mover.localPosition);
        Assert.Equal(new Vector3(80, 60, 1), mover.localScale);
        fx.Hide();
        Host.Step(20);
        // Hiding grows the cursor to twice the last rectangle: 80 by 60 by 1 becomes 160 by 120 by
        // 2.
        Assert.Equal(new Vector3(160, 120, 2), mover.localScale);
        fx.Show();
        // Show first snaps the scale to 0.001 on every axis, then grows it back over the next 20
        // frames.
        Assert.Equal(Vector3.one * 0.001f, mover.localScale);
        Host.Step(20);
        Assert.Equal(new Vector3(160, 120, 2), mover.localScale);

        // Menu selection: the first button is selected, arrows follow the links, Return clicks.
        var menu = NewAnim("menu", null, "-");
        AnimLayer Button(string n, float w, float h) { var l = Layer(menu.transform, n, Nodes(2)); Spr(l.transform, n, w, h); Spr(l.transform, n + "2", w, h); return l; }
        var a = Button("A", 100, 40);
        var b = Button("B", 60, 30);
        menu.gameObject.AddComponent<SpriteBatch>();
        int clicks = 0;
        var ia = new SelectableButtonInfo { layer = a };
        // A and B are linked both ways; only B has a click action, counted in clicks.
        var ib = new SelectableButtonInfo { layer = b, left = ia, onClicked = () => clicks++ };
        ia.right = ib;
        fx.ActivateMenuSelection(new[] { ia, ib });
        Host.Step(30);
        Assert.True(ia.selected);
        // The first button is selected on activation, and the cursor takes its width times 1.25.
        Assert.Equal(a.sprite.Width * 1.25f, mover.localScale.x);
        Press(KeyCode.RightArrow);
        Assert.True(ib.selected && !ia.selected);
        Assert.Equal(b.sprite.Height * 1.25f, mover.localScale.y);
        Press(KeyCode.Return);
        Assert.Equal(1, clicks);
        fx.DeactivateMenuSelection();
        Host.Step(1);
        // After deactivation and one frame, no button stays selected.
        Assert.False(ib.selected);

        // Rendering switches nest, whether made on the effect or through SelectionUI.
        SelectionUI.Inst.TempEnableRendering(false);
        fx.TempEnableRendering(false);
        Assert.False(fx.gameObject.activeSelf);
        // Each false must be matched by a true before the effect is active again: one came through
        // SelectionUI.Inst and one through fx, so one true still leaves it hidden.
        SelectionUI.Inst.TempEnableRendering(true);
        Assert.False(fx.gameObject.activeSelf);
        fx.TempEnableRendering(true);
        Assert.True(fx.gameObject.activeSelf);
    }
}
