// Achievements; each name is also its PlayerPrefs key.
public enum AchievementID
{
	Beef,
}
