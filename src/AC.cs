using System.Collections.Generic;

// Asset catalogue: the names of scenes and anim symbols/layers the menus look up.
public static class AC
{
	public static readonly Dictionary<string, string> Path = new Dictionary<string, string>
	{
		{ "MAP_SCREEN", "LevelSelect" },
		{ "DOOR_IDLE", "#door_idle" },
		{ "LOCKED_IDLE", "#locked_idle" },
		{ "CORDY_HEAD", "#cordy_head" },
		{ "BLUELINE", "#blueline" },
		{ "RESULT_TIME_STAR", "TimeStar" },
		{ "RESULT_GEARS_STAR", "GearStar" },
	};
}
