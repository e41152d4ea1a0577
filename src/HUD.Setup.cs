using System.Collections.Generic;
using UnityEngine;

// HUD setup: builds the HUD from its prefab and opens the parts it shows.
public partial class HUD
{
    public static HUD Instance
    {
        get { return mInst; }
    }

    /// <summary>
    /// Digit glyphs come from the "Digits" layer, keyed like SetGearText reads them: by the third
    /// character of the name after any prefix up to ':'. Charge icons are the sprites Charge0..6 and
    /// Empty0..5.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mInst = this;
        mHUD = Instantiate(hudPrefab);

        mTexts = new Dictionary<string, TextField>();
        foreach (TextField text in mHUD.GetComponentsInChildren<TextField>(true))
            mTexts[text.name] = text;
        mLayers = new Dictionary<string, AnimLayer>();
        foreach (AnimLayer layer in mHUD.LayerOrderCopy)
            mLayers[layer.name] = layer;
        mSprites = new Dictionary<string, Sprite>();
        foreach (Sprite glyph in mLayers["Digits"].GetComponentsInChildren<Sprite>(true))
            mSprites[glyph.name.Substring(glyph.name.IndexOf(':') + 1)[2].ToString()] = glyph;

        mCharges = new Sprite[MAX_CHARGE + 1];
        mEmpties = new Sprite[MAX_CHARGE];
        for (int i = 0; i <= MAX_CHARGE; ++i)
        {
            mCharges[i] = mHUD.Get("Charge" + i);
            if (i < MAX_CHARGE)
                mEmpties[i] = mHUD.Get("Empty" + i);
        }

        _ShowGear(showGear);
        _ShowBattery(showBattery);
        _ShowTime(showTime);
        _ShowMap(showMapButton);
    }

    /// <summary>
    /// Opens the loadout popup; the HUD hides while it is being edited.
    /// </summary>
    public void DisplayPopupSlide()
    {
        Game.Instance.EditingLoadout = true;
    }

    public void DoUpdateSlideAndAnyHUDUnderIfOpen(bool updateHUD)
    {
        if (updateHUD && TimeController.Instance.timeSlider.activeSelf)
            Update();
    }
}
