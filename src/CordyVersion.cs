/// <summary>
/// Holds the current version as a const float, which the compiler copies into each place that reads
/// it.
/// </summary>
public class CordyVersion
{
    public const float CURRENT_VERSION = 1.512f;
}
