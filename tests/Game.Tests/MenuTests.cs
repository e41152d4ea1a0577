using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    static AnimLayer Layer(Transform parent, string name, params AnimNode[] nodes)
    {
        var layer = Child<AnimLayer>(parent, name);
        layer.tracks = new[] { new AnimTrack { name = "t", length = 1f, nodes = nodes } };
        return layer;
    }

    static Sprite Spr(Transform parent, string name, float w = 0, float h = 0)
    {
        var s = Child<Sprite>(parent, name);
        s.width = w; s.height = h;
        return s;
    }

    static Anim NewAnim(string name, Transform parent, params string[] symbols)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.AddComponent<Atlas>().symbols = symbols.Select(n => new Symbol { name = n }).ToArray();
        return go.AddComponent<Anim>();
    }

    static Sprite Sym(Anim anim, string name, int symbol) { var s = Spr(anim.transform, name); s.symbol = symbol; return s; }

    static readonly string[] kLayers = { "Btn_BuyFullGame", "Btn_Continue", "Btn_Customize", "Btn_IntroMovie", "Btn_Quit", "Btn_Settings", "lbl_apple", "lbl_atrium", "lbl_balloons", "lbl_bank", "lbl_blackjack", "lbl_castle", "lbl_construction", "lbl_factory", "lbl_farm", "lbl_forest", "lbl_garden", "lbl_hedge", "lbl_isotope", "lbl_la_piscina", "lbl_light", "lbl_maglite", "lbl_museum", "lbl_nuke", "lbl_observatory", "lbl_pond", "lbl_power", "lbl_prison", "lbl_rooftop", "lbl_suzanne", "lbl_wind", "lbl_cards_shadow" };

    // The level-select map: 27 planets (each its own anim with hit-area markers), stars, labels and menu buttons.
    static Anim MapUI()
    {
        new GameObject("mgr").AddComponent<UpdateMgr>();
        var sm = new GameObject("sm").AddComponent<SoundManager>();
        sm.sounds = Enumerable.Range(0, 7).Select(i => sm.gameObject.AddComponent<AudioSource>()).ToArray();
        new GameObject("loc").AddComponent<LocalizationManager>().keys = new string[0];
        var ui = NewAnim("ui", null, "-", "#star1", "#star2", "#star3", "#cordy_head", "#blueline");
        for (int i = 1; i <= 5; i++) Sym(ui, "sym" + i, i);
        for (int i = 1; i <= 27; i++)
        {
            Spr(ui.transform, "l" + i + "_1"); Spr(ui.transform, "l" + i + "_0");
            var planet = NewAnim("planet" + i, ui.transform, "-");
            Spr(planet.transform, "LevelPlanet" + i); Spr(planet.transform, "EmptyStar1");
            Layer(planet.transform, "HIT_AREA_POINT", new AnimNode { position = new Vector3(10, 20, 0) });
            Layer(planet.transform, "HIT_AREA_DIMENSIONS", new AnimNode { position = new Vector3(40, 30, 0) });
            planet.gameObject.AddComponent<SpriteBatch>();
        }
        foreach (var name in kLayers.Concat(kLayers.Where(n => n.StartsWith("lbl") && n != "lbl_blackjack" && n != "lbl_cards_shadow").Select(n => n + "_shadow")))
        {
            var layer = name.StartsWith("Btn") ? Layer(ui.transform, name, new AnimNode { sprite = 1 }, new AnimNode { sprite = 2 }) : Layer(ui.transform, name);
            if (name.StartsWith("Btn")) Spr(layer.transform, name, 200, 80);
        }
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

        Assert.All(Enumerable.Range(1, 27), i => Assert.False(ui.Get("l" + i + "_1").visible || ui.Get("l" + i + "_0").visible || ui.Get("LevelPlanet" + i).visible));
        Assert.Equal(27 + 5, view.selectInfos.Length);
        var planet7 = view.selectInfos[6];
        Assert.Same(ui.Get("LevelPlanet7"), planet7.button);
        Assert.Equal(new Rect(-10, 5, 40, 30), planet7.touchBox);
        Assert.Equal("6", planet7.tag);
        planet7.onButtonPress(ui.Get("LevelPlanet3").gameObject);
        Assert.True(ui.Get("LevelPlanet3").visible);
        Assert.True(GameObject.Find("sm").GetComponents<AudioSource>()[(int)UiSfx.UiSelectableHover].isPlaying);

        Assert.True(ui.Get("Btn_Customize").visible && ui.Get("Btn_Continue").visible && !ui.Get("Btn_BuyFullGame").visible);
        Assert.Equal(new Rect(-100, -40, 200, 80), view.uibtn_continue.touchBox);
        Assert.Equal(UiSfx.ButtonQuit, view.uibtn_quit.buttonSfx());
        Assert.False(view.uibtn_quit.sprites[0].visible);
        Assert.Same(view.uibtn_setting, view.select_btn_setting.buttonInfo);

        // A touch ending on the continue button clicks it and plays its sound.
        Host.Step(1);
        var continueLayer = ui.GetLayer("Btn_Continue");
        continueLayer.transform.position = new Vector3(300, 300, 0);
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
        var slot = new LevelSlotView(ui, "4");
        var head = ui.sprite("#cordy_head");
        var stars = new[] { ui.sprite("#star1"), ui.sprite("#star2"), ui.sprite("#star3") };

        slot.levelData = new LevelData { levelName = "pond", purchasable = true };
        PlayerPrefs.SetInt("pond" + ResultUI.kStarsKey, 2);
        PlayerPrefs.SetString(ResultUI.kLastLevelKey, "pond");
        slot.uiButton.clicked = true;
        slot.RefreshHub();
        Assert.Equal(new[] { true, true, false }, stars.Select(s => s.visible));
        Assert.True(head.visible);
        Assert.False(slot.interactible);
        Assert.False(slot.uiButton.clicked);

        slot.levelData.isPurchased = true;
        PlayerPrefs.SetString(ResultUI.kLastLevelKey, "farm");
        slot.RefreshHub();
        Assert.True(slot.interactible);
        Assert.False(head.visible);

        slot.SetNone();
        Assert.True(stars.All(s => !s.visible) && !slot.interactible && slot.levelData == null);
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
        status.gearCount = 12;
        status.playSeconds = 100f;

        var prefab = NewAnim("result", null, "-");
        foreach (var n in new[] { "GearStar1", "TimeStar1", "Ribbon" })
        {
            var l = Layer(prefab.transform, n, new AnimNode { sprite = 1 }, new AnimNode { sprite = 2 });
            Spr(l.transform, "a"); Spr(l.transform, "b");
        }
        prefab.gameObject.AddComponent<SpriteBatch>();

        var go = new GameObject("resultUI");
        go.SetActive(false);
        var ui = go.AddComponent<ResultUI>();
        ui.resultPrefab = prefab;
        ui.level = new LevelData { levelName = "farm", goalCollection = 10, goalTime = 60 };
        AudioSource A() => go.AddComponent<AudioSource>();
        ui.transitionIn = A(); ui.starSound1 = A(); ui.starSound2 = A(); ui.starSound3 = A(); ui.ribbonSound = A();
        go.SetActive(true);
        Host.Step(3);

        var shown = UnityEngine.Object.FindObjectsOfType<AnimLayer>().Where(l => l.anim != prefab && l.gameObject.activeInHierarchy).Select(l => l.name).ToArray();
        Assert.Contains("GearStar1", shown);
        Assert.DoesNotContain("TimeStar1", shown);
        Assert.Contains("Ribbon", shown);
        Assert.Equal(2, PlayerPrefs.GetInt("farm" + ResultUI.kStarsKey));
        Assert.True(ui.transitionIn.isPlaying);
        Host.Step(70);
        Assert.True(ui.starSound2.isPlaying);
        Assert.False(ui.starSound3.isPlaying);
    }

    [Fact]
    public void ArrowsShowHideAndPause()
    {
        Host.Reset();
        var arrows = new GameObject("arrows").AddComponent<ArrowsUI>();
        arrows.HideArrows(null);
        Assert.False(arrows.enabled);
        arrows.ShowArrows(null);
        Assert.True(arrows.enabled);
        arrows.OnPause();
        Assert.False(arrows.enabled);
    }
}
