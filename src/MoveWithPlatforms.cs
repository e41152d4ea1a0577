using UnityEngine;

/// Marks a character that rides along with moving platforms.
public class MoveWithPlatforms : MonoBehaviour {
}
