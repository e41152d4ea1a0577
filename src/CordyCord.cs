using UnityEngine;

// The cord drawn between the robot and its plug.
public class CordyCord : MonoBehaviour
{
}
