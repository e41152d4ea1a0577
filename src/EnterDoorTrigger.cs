using UnityEngine;

// Enter Door simulates a player button press, or Fight Macro state transition.
[RequireComponent(typeof(PlayerTrigger))]
public class EnterDoorTrigger : MonoBehaviour
{
    public Door door;

    CordyEnterDoor mHook;

    void Start()
    {
        // Resolves the destination hook once at Start; door must be set by then or Start throws.
        mHook = door.AsDestination().GetComponent<CordyEnterDoor>();
        GetComponent<PlayerTrigger>().onPlayerEnter += OnPlayerEnter;
    }

    /// <summary>
    /// Touching the trigger starts the level change at once; there is no button press.
    /// </summary>
    void OnPlayerEnter(Dispatcher sender)
    {
        mHook.Focus(door);
        mHook.DoLevelChange();
    }

    void OnPlayerExit(Dispatcher sender)
    {
    }
}
