using UnityEngine;

/// <summary>
/// Named integer priorities from Lowest -20000 to Highest 20000, spaced 10000 apart around Normal
/// 0.
/// </summary>
public class SubscriptionPriotity
{
    public const int Highest = 20000;
    public const int High = 10000;
    public const int Normal = 0;
    public const int Low = -10000;
    public const int Lowest = -20000;
}
