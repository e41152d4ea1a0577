/// Text conventions shared by the translations.
public static class LanguagePack
{
    /// <summary>
    /// Where a line of text may be wrapped.
    /// </summary>
    public const string MULTILINE_BREAK = " ";
}
