[System.Serializable]
public class LevelData
{
    public string levelName;
    public string levelDisplayName;
    public bool defaultUnlocked = false;
    public bool showHUDGear;
    public bool showHUDBattery;
    public bool showHUDTime;
    public bool showResultScreen;
    public bool showMapButton = false;

    public int goalCollection; // star1
    public int goalTime; // star2
    public int collectionStars; // total gears
    public int timeTrialStars; // total time trial
    
    /// <summary>
    /// Entries must match another level's levelName to show up in its unlockedByLevels.
    /// </summary>
    public string[] levelsToUnlock;
    /// <summary>
    /// Not serialized; filled by CalculateUnlockedByLevels.
    /// </summary>
    [System.NonSerialized] public string[] unlockedByLevels;

    public string invUnlock = "NONE"; // Inventory dependency

	public bool isPremium = false;
	public bool purchasable = false;
	/// <summary>
	/// Set by the store when the player owns this level.
	/// </summary>
	[System.NonSerialized] public bool isPurchased;

    public int hubMusicIndex = 0;
	
    public bool includeInRegular = false;
    public bool includeInLite = false;

	// a unique key into RR to load data (sans 'BIN' extension)
	public string levelFileName;
}
