using UnityEngine;

// Marks a collider whose character the robot can target as a place to jump to.
public class TargetableTrigger : MonoBehaviour {
}
