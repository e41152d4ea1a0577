/*
 * Builds one level slot on the map from an Anim: its door, lock, star, head and line sprites, and
 * a planet sprite wrapped in a UIButtonInfo. A caller assigns levelData and then calls RefreshHub.
 * RefreshHub reads the saved star count and last-played level from PlayerPrefs and passes them to
 * RefreshVisibility. With no levelData, both paths end in SetNone, which hides the overlays and
 * turns off interaction.
 */
using UnityEngine;

internal class LevelSlotView
{
	private Sprite map_levelDoor;
	private Sprite map_Locked;
	private Sprite map_doorNumber;
	private Sprite map_cordyHead;
	private Sprite map_blueLine;
	private Sprite map_star1;
	private Sprite map_star2;
	private Sprite map_star3;
	
	public LevelData levelData;
	public UIButtonInfo uiButton;
	public bool interactible;
	private bool purchased;
	public AnimLayer doorLayer;
	public Sprite planetSprite;

	public LevelSlotView(Anim ui, string strIndex)
	{
		map_levelDoor = ui.sprite(AC.Path["DOOR_IDLE"]);
		map_Locked = ui.sprite(AC.Path["LOCKED_IDLE"]);
		map_doorNumber = ui.sprite(strIndex);
		map_cordyHead = ui.sprite(AC.Path["CORDY_HEAD"]);
		map_blueLine = ui.sprite(AC.Path["BLUELINE"]);
		
		map_star1 = ui.sprite("#star1");
		map_star2 = ui.sprite("#star2");
		map_star3 = ui.sprite("#star3");
		
		// The planet is looked up with the same index string as the door number, so index "3"
		// yields "LevelPlanet3".
		planetSprite = ui.Get("LevelPlanet" + strIndex);
		uiButton = new UIButtonInfo(planetSprite, 0f, 0f);
		levelData = null;
		interactible = false;
		doorLayer = null;
		purchased = false;
	}
	
	public void OnClicked()
	{
		Audio.Play(Audio.minigame_ui_1);
	}

	public void RefreshVisibility(bool star1 = false, bool star2 = false, bool star3 = false, bool isCurrent = false)
	{ 
		
		if(levelData == null)
		{
			SetNone();
			return;
		}	

		// A purchasable level that hasn't been bought stays non-interactive. Both branches clear
		// any pending click.
		if(levelData.purchasable && !levelData.isPurchased){
			uiButton.clicked = false;  
			interactible = false;
		}else{
			uiButton.clicked = false;  
			interactible = true;
		}
			
		// Only the head follows isCurrent; every refresh path hides the blue line.
		map_cordyHead.visible = isCurrent;
		map_blueLine.visible = false;
		map_star1.visible = star1;
		map_star2.visible = star2;
		map_star3.visible = star3;
	}

	/// <summary>
	/// Clearing levelData here means later refreshes stay empty until a caller assigns new data.
	/// </summary>
	public void SetNone()
	{
		map_star1.visible = false;
		map_star2.visible = false;
		map_star3.visible = false;
		map_cordyHead.visible = false;
		map_blueLine.visible = false;
			
		uiButton.clicked = false;
		interactible = false;
		levelData = null;
	}

	/// <summary>
	/// Stars from the level's saved record (see ResultUI); the head marks the level last played.
	/// </summary>
	public void RefreshHub()
	{
		// The count is an int stored under the level name plus ResultUI.kStarsKey, defaulting to
		// 0. A stored 2 shows star1 and star2 and hides star3.
		int stars = levelData == null ? 0 : PlayerPrefs.GetInt(levelData.levelName + ResultUI.kStarsKey, 0);
		RefreshVisibility(stars >= 1, stars >= 2, stars >= 3, levelData != null && PlayerPrefs.GetString(ResultUI.kLastLevelKey, "") == levelData.levelName);
	}

	public void Update(){}
};
