// Names of the standard parts inside a prop prefab.
public enum PrefabProp
{
	Geom,
	Rotor
}
