using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class HUD : Dispatcher
{
    /// <summary>
    /// mCharges is read at index MAX_CHARGE, so it needs 7 entries; mEmpties needs 6.
    /// </summary>
    private const int MAX_CHARGE = 6;

    public Anim hudPrefab;

    public AudioSource transitionIn;
    public AudioSource transitionOut;

    public bool showGear = true;
    public bool showBattery = true;
    public bool showTime = true;
    public bool showMapButton = true;

    private static HUD mInst;
    private Anim mHUD;

    private CordyStatus mStatus;
    private bool mVisible;
    private Dictionary<string, TextField> mTexts;
    private Dictionary<string, AnimLayer> mLayers;
    private Dictionary<string, Sprite> mSprites;

    private IEnumerator mGearAnim;
    private IEnumerator mChargeAnim;

    private Sprite[] mCharges;
    private Sprite[] mEmpties;
    private Sprite mChargeBackground;

    private int mCurrentTime;

    private bool fullyCharged;

    void DoPause()
    {
        // Acts only while the HUD anim is active.
        if (mHUD != null && mHUD.isActiveAndEnabled)
        {
            TimeController.Instance.SetTimeSlider(false);
            mHUD.StopFading();
            ControlUI.Instance.IsControlsHiddenForHUD = false;
        }
    }

    void DoDressUp()
    {
        HUD.Instance.transitionOut.PlayDelayed(0.15f); // make it sound like a faster exit
        HUD.Instance.DisplayPopupSlide();
    }

    public void ImmediateHideHUD()
    {
        mHUD.ImmediateHideHUD();
    }


    void Update()
    {
        // Fix up the visibility display
        {
            bool show;
            // The HUD is hidden while editing the loadout and whenever any layer is filtered out.
            if (Game.Instance.EditingLoadout)
            {
                show = false;
            }
            else
            {
                show = Game.VisibleLayers == Game.Layers.Everything;
            }

            // mVisible also decides whether OnEarnedGears plays its animation right away.
            if (show != mVisible)
            {
                mVisible = show;
                mHUD.Toggle(show);
            }
        }

        // Fix up the status display
        mStatus = CordyStatus.GetMyCordyStatus();
        // Without a status, gear and charge keep their last display.
        if (mStatus != null)
        {
            SetGearText(mStatus.gearCount);
            ShowCharge(mStatus.chargeCount);
        }

        // Steps the looping full-charge animation once per frame.
        if(fullyCharged && mChargeAnim != null)
        {
            // dirty hack to get around hud charges going beyond their max count
            mChargeAnim.MoveNext();
        }
    }

    private void ShowCharge(int count)
    {
        // OnCharge runs every frame while full; a queued discharge plays first and is then
        // replaced by the full animation.
        if (count >= MAX_CHARGE)
        {
            if (mStatus.DischargeQueued)
            {
                OnDischarge(MAX_CHARGE);
                mStatus.ConsumeQueuedDischarge();
            }

            OnCharge(MAX_CHARGE);
        }
        // hack to avoid metering
        else if (mStatus.DischargeQueued && mChargeAnim != null)
        {
            // interrupt animation and do totally 1 discharge move
            mChargeAnim.MoveNext();
            mStatus.ConsumeQueuedDischarge();
            OnChargeBlocked();
        }
    }

    /// <summary>
    /// Counts above MAX_CHARGE do nothing.
    /// </summary>
    private void OnCharge(int count)
    {
        // hack to avoid metering
        if (count < MAX_CHARGE)
        {
            fullyCharged = false;

            GameStatics.UpdateHUDOnCharge();
            mChargeAnim = mCharges[count].Play(
                new AnimFrame
                {
                    track = "HUD_Charge",
                    renderer = mLayers["JumpIcon"].GetSpriteRenderer(),
                    spriteOnly = true,
                }
            );
        }
        else if (count == MAX_CHARGE)
        {
            fullyCharged = true;

            mChargeAnim = mCharges[count - 1].Play(
                new AnimFrame
                {
                    track = "HUD_Charge",
                    renderer = mLayers["JumpIcon"].GetSpriteRenderer(),
                    spriteOnly = true,
                }
            );

            mChargeAnim = mCharges[count].Play(
                new AnimFrame
                {
                    track = "HUD_Charge",
                    renderer = mLayers["JumpIcon"].GetSpriteRenderer(),
                    spriteOnly = true,
                    loop = 1,
                }
            );
        }
    }

    private void OnDischarge(int count)
    {
        if (count >= MAX_CHARGE)
            fullyCharged = false;

        // count must be at least 1; MAX_CHARGE 6 reads mEmpties[5].
        mChargeAnim = mEmpties[count - 1].Play(
            new AnimFrame
            {
                track = "HUD_Discharge",
                renderer = mLayers["JumpIcon"].GetSpriteRenderer(),
                spriteOnly = true,
            }
        );
    }

    private void SetGearText(int count)
    {
        // Consumed before OnEarnedGears, which calls SetGearText again; consuming first stops that
        // call from repeating this branch.
        if (mStatus.IsGearCountIncreaseQueued())
        {
            mStatus.ConsumeQueuedGearCountIncrease();
            // don't animate all, just first time!!
            HUD.Instance.OnEarnedGears(count);
        }

        string text = count.ToString();

        // hack for beef
        int countBeef = count;
        // Counts of 1260 to 2400 unlock directly; above 2400 the count is divided by 9, so 2700
        // gives 300 and 11340 is needed.
        if (countBeef > 2400)
        {
            countBeef = countBeef / 9;
        }

        if (countBeef >= 1260)
        {
            AchievementManager.Instance.UnlockAchievement(AchievementID.Beef);
        }

        for (int index = 0; index < text.Length; ++index)
        {
            if (index >= mTexts["Gears"].chars.Length)
            {
                break;
            }
            char key = text[index];
            // Move index to coincide with the 2 width per character versus the 12 column width
            // If we ever get a number without 10 digits, then our HUD is jacked, so no worries about clearing the text

            string spriteName = mTexts["Gears"].chars[text.Length - 1 - index].name;
            int colonPos=spriteName.IndexOf(":");
            if (colonPos!=-1)
                spriteName=spriteName.Substring(colonPos+1);
            // The third character of the name after any prefix up to ':' is compared to the digit,
            // so unchanged slots are not redrawn; names need at least 3 characters.
            if (key != spriteName[2])
            {
                Sprite ch = mTexts["Gears"].chars[text.Length - 1 - index];
                ch.Display(mSprites[key.ToString()]);
            }
        }

        // Erase the rest of the characters in case the player has multiple 0's in front and then the first one changes and shifts the number
        for (int index = text.Length; index < mTexts["Gears"].chars.Length; ++index)
        {
            Sprite ch = mTexts["Gears"].chars[index];
            ch.Display(mSprites[" "]);
        }
    }

    private void OnEarnedGears(int count)
    {
        IEnumerator pending = mGearAnim;
        // When visible the whole sequence runs synchronously in this call; otherwise it is only
        // stored in mGearAnim.
        IEnumerator Animate()
        {
            if (pending != null)
            {
                while (pending.MoveNext()) ;
            }

            AnimLayer icon = mLayers["GearIcon"];
            yield return mLayers["GearNumbers"].Erase();
            AnimFrame frame = new AnimFrame {
                track = "HUD_AddItem",
                markerHooks = new Dictionary<string, System.Action> { { "ADDGEAR", delegate {
                    icon.SetAlpha(1.0f);
                }}}
            };
            // The icon starts transparent and the ADDGEAR marker makes it opaque, timing it to the
            // animation.
            icon.SetAlpha(0.0f);
            yield return icon.LayerAnim(frame);
            // delayed update for fidelity with jingle
            SetGearText(count);
            yield return mLayers["GearNumbers"].Show();

            mGearAnim = null;
        }

        mGearAnim = Animate();
        if (mVisible)
        {
            while (mGearAnim.MoveNext()) ;
        }
    }

    // Currently this is hooked to the OnCase of setting the queued discharge flag so it only
    // happens if the user tries to discharge already at max charge level
    private void OnChargeBlocked()
    {
        // A running charge animation is run to its end before the read track starts from the full
        // sprite.
        if (mChargeAnim != null) {

            // e.g. if trying to use two lights at max jumps
            while (mChargeAnim.MoveNext()) ;

            mChargeAnim = mCharges[MAX_CHARGE].Play(
                new AnimFrame
                {
                    track = "HUD_Full_1_Read",
                    renderer = mLayers["JumpIcon"].GetSpriteRenderer(),
                    spriteOnly = true,
                }
            );
        }
        else {
            // e.g. will fail if the slider didn't animate - the pink charge icon isn't enabled
            mChargeAnim = mCharges[MAX_CHARGE].Play(
                new AnimFrame
                {
                    track = "HUD_Full_2_Full_1_Read",
                    renderer = mLayers["JumpIcon"].GetSpriteRenderer(),
                    spriteOnly = true,
                }
            );
        }
    }
    private void _ShowGear(bool show)
    {
        mLayers["GearIcon"].Toggle(show);
        mLayers["GearNumbers"].Toggle(show);
    }

    private void _ShowBattery(bool show)
    {
        mLayers["JumpIcon"].Toggle(show);
    }

    private void _ShowTime(bool show)
    {
        mLayers["TimeElement"].Toggle(show);
    }

    private void _ShowMap(bool show)
    {
        mLayers["MapButton"].Toggle(show);
    }
}
