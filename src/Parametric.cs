/*
 * Declares curve components built on the abstract Parametric base, which carries an overflow mode
 * and a direction flag: Circle with a turn amount, Line between two transforms, LinearSpline and
 * TubeSpline through knot transforms, the latter with a radius. ParametricKinematic and
 * ParametricTransform each reference a Parametric curve and expose SetPosition and
 * SetPositionAndOrientation taking a parameter u.
 */
using UnityEngine;

[AddComponentMenu("Parametric/Circle")]
public class Circle : Parametric
{
    public float turnAmount;
    Transform mRoot = null;

    void Awake()
    {
    }

    void OnDrawGizmos()
    {
    }
}

[AddComponentMenu("Parametric/Line")]
public class Line : Parametric
{
    public Transform start;
    public Transform end;

    void OnDrawGizmos()
    {
    }
}

[AddComponentMenu("Parametric/Linear Spline")]
public class LinearSpline : Parametric
{
    public Transform[] knots;

    void OnDrawGizmos()
    {
    }

    void Awake()
    {
    }
}

public abstract class Parametric : MonoBehaviour
{
    /// <summary>
    /// Three choices for a parameter outside the curve's range: Clamp, Loop or Extrapolate.
    /// </summary>
    public enum OverflowMode
    {
        Clamp,
        Loop,
        Extrapolate
    }
    public OverflowMode overflowMode;
    public bool invertDirection = false;
}

/// <summary>
/// RequireComponent makes Unity add a Rigidbody when this component is added and blocks removing it
/// while this component remains.
/// </summary>
[AddComponentMenu("Parametric/Parametric Kinematic Rigidbody")]
[RequireComponent(typeof(Rigidbody))]
public class ParametricKinematic : MonoBehaviour
{
    public Parametric curve = null;
    public bool useMovePosition = true;
    public bool useMoveRotation = true;
    Rigidbody mBody = null;

    void Awake()
    {
    }

    public void SetPosition(float u)
    {
    }

    public void SetPositionAndOrientation(float u)
    {
    }
}

[AddComponentMenu("Parametric/Parametric Transform")]
public class ParametricTransform : MonoBehaviour
{
    public Parametric curve = null;
    Transform mRoot = null;

    void Awake()
    {
    }

    public void SetPosition(float u)
    {
    }

    public void SetPositionAndOrientation(float u)
    {
    }
}

[AddComponentMenu("Parametric/Tube Spline")]
public class TubeSpline : Parametric
{
    public float radius;
    public Transform[] knots;
    Transform mRoot = null;

    void Awake()
    {
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// index is set to 0 because C# requires an out parameter to be assigned before returning; u is
    /// left unchanged.
    /// </summary>
    void GlobalToLocal(ref float u, out int index)
    {
        index = 0;
    }
}
