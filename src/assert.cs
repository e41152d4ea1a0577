// Runtime checks that log an error when they fail.
public static class assert
{
    public static void AreNotEqual(object a, object b, string message)
    {
        if (Equals(a, b)) UnityEngine.Debug.LogError(message);
    }
}
