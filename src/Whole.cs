using UnityEngine;

// The intact model of a Breakable.
public class Whole : MonoBehaviour {
}
