using UnityEngine;

// A bobbing float effect on a title balloon.
public class SimpleFloatFX : MonoBehaviour
{
}
