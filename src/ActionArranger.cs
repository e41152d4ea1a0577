// Arranges the level's scripted actions; while stopped, bodies keep their planes.
public class ActionArranger
{
	public static bool stopped;
}
