/*
 * Component holding a serialized array of references to any Unity objects, assigned in the
 * Inspector.
 */
using UnityEngine;

public class DummyReferences : MonoBehaviour
{
    public Object[] references;
}
