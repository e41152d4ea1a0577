/*
 * Declares cancel flags and spin-down accumulators shared across the Title partial class.
 */
using UnityEngine;

public partial class Title : MonoBehaviour
{
    bool cancelHubCompleteNarration = false;

    bool spindownCancel = false;
    float lastSpinDownAmt;
    float spindownCumuAngle;
}
