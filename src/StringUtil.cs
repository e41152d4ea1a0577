// String helpers for the game's byte data.
public static class StringUtil
{
    public static string BytesToString(byte[] bytes)
    {
        return System.Text.Encoding.UTF8.GetString(bytes);
    }
}
