// Names of the particle effects: Spawn loads them from Resources as PFX/<group>/<name>; a prop's own effect is its child of that name.
public static class PFX
{
	public enum Button { Launch }
	public enum BLE { Spin, Boost }
	public enum Collectible { Collect }
}
