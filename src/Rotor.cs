using UnityEngine;

/// A spinning part; cap holds the speed limit set on it.
public class Rotor : MonoBehaviour
{
	public float cap;
}
