using UnityEngine;

// Replaces particle emitters on the lite platform; enabled in their place.
public class FakeParticles : MonoBehaviour
{
}
