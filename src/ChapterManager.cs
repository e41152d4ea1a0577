using UnityEngine;

// The chapter in play and the level running in it (none between levels).
public class ChapterManager : MonoBehaviour
{
	public static ChapterManager current;

	public World level;

	void Awake()
	{
		current = this;
	}
}
