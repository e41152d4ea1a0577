/*
 * Builds the level-select map from a UI Anim. For each level id it hides the star and lit-planet
 * sprites, creates a LevelSlotView and sets localized place labels, then prepares the menu
 * buttons. Two registrations follow: SelectableButtonInfo entries (planets first, then continue,
 * buy, customize, settings and intro movie) go to SelectableButton, and UIButtonInfo entries go to
 * UIButton. Each extra selectable is linked to its UI entry through buttonInfo. Update only
 * refreshes the slots.
 */
using UnityEngine;
using System.Collections.Generic;

class LevelSelectView
{
    //Note: this will be different with the spoiler storyline...
    private const int numLevels = 27;
    /// <summary>
    /// One slot view per level index; the constructor fills every index.
    /// </summary>
    private LevelSlotView[] slots;

    // UI Elements

    private TextField txt_starNum;

    private Sprite btn_setting;
    private Sprite btn_continue;

    private AnimLayer continueLayer;
    private AnimLayer settingsLayer;

    private Sprite btn_buyFullGame;

    // Free+Cordy3
    private Sprite btn_customize;

    // Pre-Launch
    private Sprite btn_introMovie;

    private AnimLayer buyButtonLayer;
    private AnimLayer costumeButtonLayer;

    // Free
    private AnimLayer quitLayer;

    // Levels
    private Sprite[] map_star_complete_lvN;
    /// <summary>
    /// These arrays and slots share one index, the level id minus mapLevelID.StartLeaf, which runs
    /// from 0 to 26.
    /// </summary>
    private Sprite[] map_star_empty_lvN;
    private Sprite[] map_planet_lvNLitUp;

    /// <summary>
    /// Filled by the constructor and handed to SelectableButton, with the planet entries first and
    /// the extra buttons after them.
    /// </summary>
    public SelectableButtonInfo[] selectInfos;
    public SelectableButtonInfo select_btn_continue;
    public SelectableButtonInfo select_btn_setting;
    public SelectableButtonInfo select_btn_buyFullGame;
    public SelectableButtonInfo select_btn_customize;
    public SelectableButtonInfo select_btn_introMovie;
    public SelectableButtonInfo select_btn_quit;
    /// <summary>
    /// Handed to UIButton, in the order continue, settings, buy, customize, quit, intro movie.
    /// </summary>
    public UIButtonInfo[] buttons;
    public UIButtonInfo uibtn_continue;
    public UIButtonInfo uibtn_setting;
    public UIButtonInfo uibtn_buyFullGame;
    public UIButtonInfo uibtn_customize;
    public UIButtonInfo uibtn_introMovie;
    public UIButtonInfo uibtn_quit;

    /// <summary>
    /// Expects every sprite and layer named below to exist in ui, since each lookup result is used
    /// at once.
    /// </summary>
    public LevelSelectView(Anim ui)
    {
        //NOTE: DON'T do time slider calculations in this class any more (alpha exception) to avoid refactor problems

        // Levels
        map_star_complete_lvN = new Sprite[numLevels];
        map_star_empty_lvN = new Sprite[numLevels];
        map_planet_lvNLitUp = new Sprite[numLevels];
        slots = new LevelSlotView[numLevels];
        // i runs over level ids from StartLeaf to StartLeaf + 26, and the arrays use i -
        // StartLeaf.
        for(int i = mapLevelID.StartLeaf; i < (numLevels+mapLevelID.StartLeaf); ++i)
        {
            // Sprite names are built from the id; for id 5 they would be l5_1, l5_0 and
            // LevelPlanet5. All three start hidden.
            Sprite star_i_1difficulty = ui.Get("l" + i + "_1");
            map_star_complete_lvN[i - mapLevelID.StartLeaf] = star_i_1difficulty;
            star_i_1difficulty.Toggle(false);

            Sprite star_i_0difficulty = ui.Get("l" + i + "_0");
            map_star_empty_lvN[i - mapLevelID.StartLeaf] = star_i_0difficulty;
            map_star_empty_lvN[i - mapLevelID.StartLeaf].Toggle(false);

            map_planet_lvNLitUp[i - mapLevelID.StartLeaf] = ui.Get("LevelPlanet" + i);
            map_planet_lvNLitUp[i - mapLevelID.StartLeaf].Toggle(false);
            // The slot view receives the same id as a string.
            slots[i - mapLevelID.StartLeaf] = new LevelSlotView(ui, i.ToString());

            // Some ids own two map labels. Each label and its shadow get the same localized
            // string, while Endgame and ids without a case set none.
            switch(i)
            {
                case mapLevelID.Farm:
                    ui.GetLayer("lbl_farm").SetText(LocalizationManager.Instance.GetString("level_1_title"));
                    ui.GetLayer("lbl_farm_shadow").SetText(LocalizationManager.Instance.GetString("level_1_title"));
                    break;
                case mapLevelID.Orchard:
                    ui.GetLayer("lbl_apple").SetText(LocalizationManager.Instance.GetString("level_15_title"));
                    ui.GetLayer("lbl_apple_shadow").SetText(LocalizationManager.Instance.GetString("level_15_title"));
                    break;
                case mapLevelID.NuclearPowerPlant:
                    ui.GetLayer("lbl_nuke").SetText(LocalizationManager.Instance.GetString("level_14_title"));
                    ui.GetLayer("lbl_nuke_shadow").SetText(LocalizationManager.Instance.GetString("level_14_title"));
                    ui.GetLayer("lbl_isotope").SetText(LocalizationManager.Instance.GetString("level_24_title"));
                    ui.GetLayer("lbl_isotope_shadow").SetText(LocalizationManager.Instance.GetString("level_24_title"));
                    break;
                case mapLevelID.ConstructionSite:
                    ui.GetLayer("lbl_construction").SetText(LocalizationManager.Instance.GetString("level_9_title"));
                    ui.GetLayer("lbl_construction_shadow").SetText(LocalizationManager.Instance.GetString("level_9_title"));
                    ui.GetLayer("lbl_factory").SetText(LocalizationManager.Instance.GetString("level_11_title"));
                    ui.GetLayer("lbl_factory_shadow").SetText(LocalizationManager.Instance.GetString("level_11_title"));
                    break;
                case mapLevelID.PowerPlant:
                    ui.GetLayer("lbl_power").SetText(LocalizationManager.Instance.GetString("level_5_title"));
                    ui.GetLayer("lbl_power_shadow").SetText(LocalizationManager.Instance.GetString("level_5_title"));
                    break;
                case mapLevelID.GolfCourse:
                    ui.GetLayer("lbl_garden").SetText(LocalizationManager.Instance.GetString("level_6_title"));
                    ui.GetLayer("lbl_garden_shadow").SetText(LocalizationManager.Instance.GetString("level_6_title"));
                    break;
                case mapLevelID.Forest:
                    ui.GetLayer("lbl_forest").SetText(LocalizationManager.Instance.GetString("level_2_title"));
                    ui.GetLayer("lbl_forest_shadow").SetText(LocalizationManager.Instance.GetString("level_2_title"));
                    ui.GetLayer("lbl_wind").SetText(LocalizationManager.Instance.GetString("level_12_title"));
                    ui.GetLayer("lbl_wind_shadow").SetText(LocalizationManager.Instance.GetString("level_12_title"));
                    break;
                case mapLevelID.Pond:
                    ui.GetLayer("lbl_pond").SetText(LocalizationManager.Instance.GetString("level_7_title"));
                    ui.GetLayer("lbl_pond_shadow").SetText(LocalizationManager.Instance.GetString("level_7_title"));
                    ui.GetLayer("lbl_balloons").SetText(LocalizationManager.Instance.GetString("level_17_title"));
                    ui.GetLayer("lbl_balloons_shadow").SetText(LocalizationManager.Instance.GetString("level_17_title"));
                    break;
                case mapLevelID.Lighthouse:
                    ui.GetLayer("lbl_light").SetText(LocalizationManager.Instance.GetString("level_4_title"));
                    ui.GetLayer("lbl_light_shadow").SetText(LocalizationManager.Instance.GetString("level_4_title"));
                    break;
                case mapLevelID.Observatory:
                    ui.GetLayer("lbl_observatory").SetText(LocalizationManager.Instance.GetString("level_10_title"));
                    ui.GetLayer("lbl_observatory_shadow").SetText(LocalizationManager.Instance.GetString("level_10_title"));
                    break;
                case mapLevelID.Prison:
                    ui.GetLayer("lbl_prison").SetText(LocalizationManager.Instance.GetString("level_3_title"));
                    ui.GetLayer("lbl_prison_shadow").SetText(LocalizationManager.Instance.GetString("level_3_title"));
                    ui.GetLayer("lbl_castle").SetText(LocalizationManager.Instance.GetString("level_13_title"));
                    ui.GetLayer("lbl_castle_shadow").SetText(LocalizationManager.Instance.GetString("level_13_title"));
                    break;
                case mapLevelID.Museum:
                    ui.GetLayer("lbl_museum").SetText(LocalizationManager.Instance.GetString("level_20_title"));
                    ui.GetLayer("lbl_museum_shadow").SetText(LocalizationManager.Instance.GetString("level_20_title"));
                    break;
                case mapLevelID.Bank:
                    ui.GetLayer("lbl_bank").SetText(LocalizationManager.Instance.GetString("level_19_title"));
                    ui.GetLayer("lbl_bank_shadow").SetText(LocalizationManager.Instance.GetString("level_19_title"));
                    ui.GetLayer("lbl_blackjack").SetText(LocalizationManager.Instance.GetString("level_26_title"));
                    ui.GetLayer("lbl_cards_shadow").SetText(LocalizationManager.Instance.GetString("level_26_title"));
                    break;
                case mapLevelID.Atrium:
                    ui.GetLayer("lbl_atrium").SetText(LocalizationManager.Instance.GetString("level_16_title"));
                    ui.GetLayer("lbl_atrium_shadow").SetText(LocalizationManager.Instance.GetString("level_16_title"));
                    break;
                case mapLevelID.ManorGarden:
                    ui.GetLayer("lbl_hedge").SetText(LocalizationManager.Instance.GetString("level_8_title"));
                    ui.GetLayer("lbl_hedge_shadow").SetText(LocalizationManager.Instance.GetString("level_8_title"));
                    break;
                case mapLevelID.MaguffinGarret:
                    ui.GetLayer("lbl_rooftop").SetText(LocalizationManager.Instance.GetString("level_18_title"));
                    ui.GetLayer("lbl_rooftop_shadow").SetText(LocalizationManager.Instance.GetString("level_18_title"));
                    break;
                case mapLevelID.Maglite:
                    ui.GetLayer("lbl_maglite").SetText(LocalizationManager.Instance.GetString("level_21_title"));
                    ui.GetLayer("lbl_maglite_shadow").SetText(LocalizationManager.Instance.GetString("level_21_title"));
                    break;
                case mapLevelID.MaglitePrologue:
                    ui.GetLayer("lbl_la_piscina").SetText(LocalizationManager.Instance.GetString("level_22_title"));
                    ui.GetLayer("lbl_la_piscina_shadow").SetText(LocalizationManager.Instance.GetString("level_22_title"));
                    break;
                case mapLevelID.SpotAnim:
                    ui.GetLayer("lbl_suzanne").SetText(LocalizationManager.Instance.GetString("level_25_title"));
                    ui.GetLayer("lbl_suzanne_shadow").SetText(LocalizationManager.Instance.GetString("level_25_title"));
                    break;
                case mapLevelID.Endgame:
                    break;
                default:
                    break;
            }
        }

        // UI Elements
        btn_buyFullGame = ui.Get("Btn_BuyFullGame");
        btn_buyFullGame.Toggle(false);

        btn_customize = ui.Get("Btn_Customize");
        btn_customize.Toggle(false);

        btn_continue = ui.Get("Btn_Continue");
        btn_continue.Toggle(false);

        btn_setting = ui.Get("Btn_Settings");
        btn_setting.Toggle(false);

        btn_introMovie = ui.Get("Btn_IntroMovie");
        btn_introMovie.Toggle(false);

        // The layers carry the localized captions, while the sprites of the same names control
        // visibility.
        continueLayer = ui.GetLayer("Btn_Continue");
        continueLayer.SetText(LocalizationManager.Instance.GetString("play_btn"));
        settingsLayer = ui.GetLayer("Btn_Settings");
        settingsLayer.SetText(LocalizationManager.Instance.GetString("settings"));

        buyButtonLayer = ui.GetLayer("Btn_BuyFullGame");
        buyButtonLayer.SetText(LocalizationManager.Instance.GetString("buy_button"));
        costumeButtonLayer = ui.GetLayer("Btn_Customize");
        costumeButtonLayer.SetText(LocalizationManager.Instance.GetString("customize_button"));

        quitLayer = ui.GetLayer("Btn_Quit");
        quitLayer.SetText(LocalizationManager.Instance.GetString("quit"));


        // Select buttons

        List<SelectableButtonInfo> select_btn_infos = new List<SelectableButtonInfo>();

        // Levels
        for (int i = 0; i < numLevels; ++i)
        {
            // Slots for levels with the appropriate level (skipping clouds)
            if (slots[i] != null && slots[i].planetSprite != null)
            {
                SelectableButtonInfo info = new SelectableButtonInfo();

                info.button = slots[i].planetSprite;
                // Slot 0 is the lit planet shown on hover; the second slot is left null.
                info.sprites = new Sprite[] { map_planet_lvNLitUp[i], null };

                // The hit area comes from two markers on the lit sprite's track: a centre point
                // and a size.
                Vector3 point = info.sprites[0].anim.GetMarker(info.sprites[0].track, "HIT_AREA_POINT");
                Vector3 dim = info.sprites[0].anim.GetMarker(info.sprites[0].track, "HIT_AREA_DIMENSIONS");

                // The box is centred on the marker point. For example, point (10, 20) and size
                // (40, 30) give a Rect at (-10, 5) with size 40 by 30.
                info.touchBox = new Rect(-.5f * dim.x + point.x, -.5f * dim.y + point.y, dim.x, dim.y);

                // assignedTag holds the level index and tag holds it as text, for example 4 and
                // "4".
                info.assignedTag = i;
                info.tag = string.Empty + i;

                // Hovering a planet turns off every lit planet, then lights the hovered
                // GameObject's Sprite if it has one and plays the hover sound.
                info.onButtonPress = delegate (GameObject button) {
                    for (int j = 0; j < numLevels; j++)
                    {
                        // There may be some indices without a level slot view (for buttons other than the planets),
                        // which is okay because the arrays have the same length, but the null objects need to be skipped
                        if (map_planet_lvNLitUp[j] != null)
                        {
                            map_planet_lvNLitUp[j].Toggle(false);
                        }
                    }

                    Sprite sprite = button.GetComponent<Sprite>();
                    if (sprite != null)
                    {
                        sprite.Toggle(true);
                        SoundManager.Instance.Play(UiSfx.UiSelectableHover);
                    }
                };

                select_btn_infos.Add(info);
            }
        }

        // Extra Buttons
        {
            {
                SelectableButtonInfo info = new SelectableButtonInfo();
                int firstIndex = 0;
                // Takes the first planet entry whose lit sprite's GameObject is active in the
                // hierarchy, or else entry 0. This needs at least one planet entry.
                for (int i = 0; i < select_btn_infos.Count; i++)
                {
                    if (select_btn_infos[i].sprites[0].anim.gameObject.activeInHierarchy)
                    {
                        firstIndex = i;
                        break;
                    }
                }
                // The continue entry borrows the EmptyStar1 sprite of that planet's Anim as its
                // button, while btn_continue is the sprite it lights.
                info.button = select_btn_infos[firstIndex].sprites[0].anim.Get("EmptyStar1");
                info.sprites = new Sprite[] { btn_continue, null };
                // We don't actually want the info.button to be registered as a sprite
                info.button.Toggle(false);

                // This entry sets disabledHitBox and gets no touchBox, unlike the planet entries.
                info.disabledHitBox = true;
                info.assignedTag = 0;
                info.tag = "continueButton";

                select_btn_infos.Add(info);
                select_btn_continue = info;
            }

            {
                // The remaining extras use their own sprite as both button and highlight, with
                // assignedTag 0 and a text tag.
                SelectableButtonInfo info = new SelectableButtonInfo();
                info.button = btn_buyFullGame;
                info.sprites = new Sprite[] { btn_buyFullGame, null };
                info.assignedTag = 0;

                info.tag = "buyButton";

                select_btn_infos.Add(info);
                select_btn_buyFullGame = info;
            }

            {
                SelectableButtonInfo info = new SelectableButtonInfo();
                info.button = btn_customize;
                info.sprites = new Sprite[] { btn_customize, null };
                info.assignedTag = 0;

                info.tag = "costumeButton";

                select_btn_infos.Add(info);
                select_btn_customize = info;
            }

            {
                SelectableButtonInfo info = new SelectableButtonInfo();
                info.button = btn_setting;
                info.sprites = new Sprite[] { btn_setting, null };
                info.assignedTag = 0;

                info.tag = "settingsButton";

                select_btn_infos.Add(info);
                select_btn_setting = info;
            }

            {
                SelectableButtonInfo info = new SelectableButtonInfo();
                info.button = btn_introMovie;
                info.sprites = new Sprite[] { btn_introMovie, null };
                info.assignedTag = 0;

                info.tag = "introMovieButton";

                select_btn_infos.Add(info);
                select_btn_introMovie = info;
            }
        }

        // Snapshot of the list, planets first and the extras in the order added.
        selectInfos = select_btn_infos.ToArray();
        new SelectableButton(selectInfos);

        List<UIButtonInfo>button_infos = new List<UIButtonInfo>();

        // Customize becomes visible only in a full-game build.
        if (QualitySettingsManager.IsFullGameBuild())
        {
            btn_customize.Toggle(true);
        }

        // Buy and intro movie are not shown again here, so they stay hidden.
        btn_continue.Toggle(true);
        btn_setting.Toggle(true);


        select_btn_quit = new SelectableButtonInfo();
        {
        UIButtonInfo info;

        // Each UI entry uses the caption layer as its button and the sprite in slot 1, with slot 0
        // null when there is no highlight sprite.
        info = new UIButtonInfo();
        info.button = continueLayer;
        info.sprites = new Sprite[] { null, btn_continue };
        // The box is centred on the origin at the sprite's size; for example, 100 by 40 gives a
        // Rect at (-50, -20) with size 100 by 40.
        info.touchBox = new Rect(-info.sprites[1].width / 2, -info.sprites[1].height / 2, info.sprites[1].width, info.sprites[1].height);
        // The sounds are delegates, so each is chosen when called. networkSound is the hover sound
        // for every entry.
        info.networkSound = delegate { return UiSfx.UiSelectableHover; };
        info.assignedTag = 0;
        info.buttonSfx = delegate { return UiSfx.ButtonPlay; };
        uibtn_continue = info;
        // Links the selectable continue entry to this UI entry; the other extras are linked the
        // same way below.
        select_btn_continue.buttonInfo = info;
        button_infos.Add(info);

        info = new UIButtonInfo();
        info.button = settingsLayer;
        info.sprites = new Sprite[] { null, btn_setting };
        info.touchBox = new Rect(-info.sprites[1].width / 2, -info.sprites[1].height / 2, info.sprites[1].width, info.sprites[1].height);
        info.networkSound = delegate { return UiSfx.UiSelectableHover; };
        info.assignedTag = 0;
        info.buttonSfx = delegate { return UiSfx.ButtonSettings; };
        uibtn_setting = info;
        select_btn_setting.buttonInfo = info;
        button_infos.Add(info);

        info = new UIButtonInfo();
        info.button = buyButtonLayer;
        info.sprites = new Sprite[] { null, btn_buyFullGame };
        info.touchBox = new Rect(-info.sprites[1].width / 2, -info.sprites[1].height / 2, info.sprites[1].width, info.sprites[1].height);
        info.networkSound = delegate { return UiSfx.UiSelectableHover; };
        info.assignedTag = 0;
        info.buttonSfx = delegate { return UiSfx.ButtonBuyBackgroundTapped; };
        uibtn_buyFullGame = info;
        select_btn_buyFullGame.buttonInfo = info;
        button_infos.Add(info);

        info = new UIButtonInfo();
        info.button = costumeButtonLayer;
        info.sprites = new Sprite[] { null, btn_customize };
        info.touchBox = new Rect(-info.sprites[1].width / 2, -info.sprites[1].height / 2, info.sprites[1].width, info.sprites[1].height);
        info.networkSound = delegate { return UiSfx.UiSelectableHover; };
        info.assignedTag = 0;
        info.buttonSfx = delegate { return UiSfx.ButtonTut; };
        uibtn_customize = info;
        select_btn_customize.buttonInfo = info;
        button_infos.Add(info);

        info = new UIButtonInfo();
        info.button = quitLayer;
        // Quit alone has a highlight sprite in slot 0, which starts with toggle off; its touch box
        // is sized from the normal sprite in slot 1.
        info.sprites = new Sprite[] { ui.Get("Btn_Quit_Hi"),ui.Get("Btn_Quit")  };
        info.sprites[0].toggle = false;
        info.touchBox = new Rect(-info.sprites[1].width / 2, -info.sprites[1].height / 2, info.sprites[1].width, info.sprites[1].height);
        info.networkSound = delegate { return UiSfx.UiSelectableHover; };
        info.assignedTag = 0;
        info.buttonSfx = delegate { return UiSfx.ButtonQuit; };
        uibtn_quit = info;
        select_btn_quit.buttonInfo = info;
        button_infos.Add(info);

        info = new UIButtonInfo();
        // Intro movie looks up its layer by name here rather than using a stored field.
        info.button = ui.GetLayer("Btn_IntroMovie");
        info.sprites = new Sprite[] { null, btn_introMovie };
        info.touchBox = new Rect(-info.sprites[1].width / 2, -info.sprites[1].height / 2, info.sprites[1].width, info.sprites[1].height);
        info.networkSound = delegate { return UiSfx.UiSelectableHover; };
        info.assignedTag = 0;
        info.buttonSfx = delegate { return UiSfx.ButtonMoviePressed; };
        uibtn_introMovie = info;
        select_btn_introMovie.buttonInfo = info;
        button_infos.Add(info);
        }

        buttons = button_infos.ToArray();
        new UIButton(buttons);
    }

    /// <summary>
    /// Each of these plays an appear animation on its caption layer: buy uses UI_AlertFirst, and
    /// the others use UI_Alert_NewLevel.
    /// </summary>
    public void AnimateTouchedContinue()
    {
        continueLayer.Play(Appear.UI_Alert_NewLevel);
    }
    public void AnimateTouchedSettings()
    {
        settingsLayer.Play(Appear.UI_Alert_NewLevel);
    }
    public void AnimateTouchedQuit()
    {
        quitLayer.Play(Appear.UI_Alert_NewLevel);
    }
    public void AnimateTouchedBuy()
    {
        buyButtonLayer.Play(Appear.UI_AlertFirst);
    }
    public void AnimateTouchedCostume()
    {
        costumeButtonLayer.Play(Appear.UI_Alert_NewLevel);
    }

    /// <summary>
    /// Null slots are skipped.
    /// </summary>
    public void RefreshHub()
    {
        foreach (LevelSlotView slot in slots)
            if (slot != null)
                slot.RefreshHub();

    }

    /// <summary>
    /// Every slot is refreshed each frame.
    /// </summary>
    public void Update()
    {
        RefreshHub();
    }
}
