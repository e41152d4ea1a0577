using UnityEngine;

/// <summary>
/// Component caching a GUIText field, null by default, with Start and Update hooks.
/// </summary>
public class TouchCount : MonoBehaviour
{
    GUIText mText = null;

    void Start()
    {
    }

    void Update()
    {
    }
}
