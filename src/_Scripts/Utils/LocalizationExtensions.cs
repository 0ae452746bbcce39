/// <summary>
/// "KEY".GetTranslation(): the translation of a localization key in the current language (the key itself when it
/// has none)
/// </summary>
public static class LocalizationExtensions
{
    /// <summary>
    /// LocalizationUtils.GetTranslation as a string extension.
    /// </summary>
    public static string GetTranslation(this string a_key)
    {
        return LocalizationUtils.GetTranslation(a_key);
    }
}
