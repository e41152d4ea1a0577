using UnityEngine;

/// Scene helper for the menus and features around the levels.
public class MetagameHelper : MonoBehaviour {
}
