// Track names of the menu buttons' appear/alert animations.
public static class Appear
{
	public const string UI_Alert_NewLevel = "UI_Alert_NewLevel";
	public const string UI_AlertFirst = "UI_AlertFirst";
}
