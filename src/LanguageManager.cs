/// <summary>
/// The current UI language, read for the log.
/// </summary>
public static class LanguageManager
{
    public static string CurrentLanguage = "Korean";
}
