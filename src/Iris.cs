using UnityEngine;

/// The iris wipe effect the robot's level transitions are drawn with.
public class Iris : MonoBehaviour {
}
