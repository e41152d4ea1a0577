// Which cached state an UpdateCache call refreshes.
public enum CachedAffectorUpdateType
{
	coupling_change,
	can_input_change,
}
