// Map level ids: level numbers of the planets on the level-select map, StartLeaf the first.
public static class mapLevelID
{
	public const int StartLeaf = 1;
	public const int Farm = 1;
	public const int Forest = 2;
	public const int Prison = 3;
	public const int Lighthouse = 4;
	public const int PowerPlant = 5;
	public const int GolfCourse = 6;
	public const int Pond = 7;
	public const int ManorGarden = 8;
	public const int ConstructionSite = 9;
	public const int Observatory = 10;
	public const int NuclearPowerPlant = 14;
	public const int Orchard = 15;
	public const int Atrium = 16;
	public const int MaguffinGarret = 18;
	public const int Bank = 19;
	public const int Museum = 20;
	public const int Maglite = 21;
	public const int MaglitePrologue = 22;
	public const int SpotAnim = 25;
	public const int Endgame = 27;
}
