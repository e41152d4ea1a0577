using UnityEngine;

// The running level's world: its title and index.
public class World : MonoBehaviour
{
	public static World current;

	public string songTitle;
	public int levelIndex;

	void Awake()
	{
		current = this;
	}
}
