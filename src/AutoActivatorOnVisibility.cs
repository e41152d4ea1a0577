using UnityEngine;

// Marks a pickup that is switched on when it comes into view; its pickup broadcasts Disable through it.
public class AutoActivatorOnVisibility : MonoBehaviour
{
}
