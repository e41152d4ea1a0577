// Achievement keys; each name is also its PlayerPrefs key.
public enum AchievementEnum
{
	BonusLevel1HD4,
	BonusLevel2HD4,
	BonusLevel3HD4,
	BonusLevel4HD4,
	BonusLevel5HD4
}
