using UnityEngine;

public class StandTargetTriggerHelper : MonoBehaviour
{
    [System.NonSerialized]
    public MoveWithPlatforms mwp;
    [System.NonSerialized]
    public Transform floor;
    // Colliders of this root inside stand triggers.
    [System.NonSerialized]
    public int colliders;

    // Force a check in case this character is changing positions
    void Update()
    {
        // Skipped when the collider that entered had no MoveWithPlatforms.
        if (mwp != null)
        {
            PlatformingUtilities.UpdateMWPsInParentChain(mwp);
        }
    }
}
