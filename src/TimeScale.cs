/*
 * Component with an Inspector-set timeScale defaulting to 1.0, plus Start and Update hooks.
 */
using UnityEngine;

public class TimeScale : MonoBehaviour
{
    public float timeScale = 1.0f;

    void Start()
    {
    }

    void Update()
    {
    }
}
