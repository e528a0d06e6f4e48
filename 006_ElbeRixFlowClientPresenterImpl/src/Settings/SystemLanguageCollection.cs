/*
 * Reduces a locale code to one of the eight supported language codes, falling back to English.
 */
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Languages;

namespace ElbeRix.Flow.Client.Presenter.Impl.Settings;

public static class SystemLanguageCollection
{
    public static readonly IReadOnlyList<LanguageModel> SystemLanguages =
    [
        new LanguageModel("de", "Deutsch", true),
        new LanguageModel("en", "English", true),
        new LanguageModel("es", "Español", true),
        new LanguageModel("fi", "Suomi", true),
        new LanguageModel("fr", "Français", true),
        new LanguageModel("no", "Norsk", true),
        new LanguageModel("pl", "Polski", true),
        new LanguageModel("sv", "Svenska", true)
    ];
    
    public const string DefaultLanguageCode = "en";

    /// <summary>
    /// Cuts off any region part after '-' or '_' and maps "nb" and "nn" to "no". It then checks the
    /// list case-sensitively. For example, "nb-NO" gives "no", while "pt_BR" becomes "pt", which is
    /// absent, so it gives "en". "DE" also gives "en", and a null code throws.
    /// </summary>
    public static string GetValidLanguageCodeForTranslations(string languageCode)
    {
        if (languageCode.Contains('-'))
        {
            languageCode = languageCode.Split('-')[0];
        }
        
        if (languageCode.Contains('_'))
        {
            languageCode = languageCode.Split('_')[0];
        }
        
        if (languageCode == "nb" || languageCode == "nn")
        {
            languageCode = "no";
        }
        
        if (!SystemLanguages.Select(l => l.Code).Contains(languageCode))
        {
            return DefaultLanguageCode;
        }
        
        return languageCode;
    }
}
