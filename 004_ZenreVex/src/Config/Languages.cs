namespace ZenreVex.Config
{
    /// <summary>
    /// The languages of the program's interface; ConfigLanguage stores the chosen one.
    /// </summary>
    public enum Languages
    {
        English,
        Русский
    }
}
