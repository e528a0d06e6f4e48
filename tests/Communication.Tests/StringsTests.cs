/*
 * Checks the failure-message translations: a missing language falls back to English, and every
 * text the class reads has an English entry in the strings file.
 */
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Strings;

namespace Communication.Tests;

public class StringsTests
{
    [Fact]
    public void MissingLanguageFallsBackToEnglish()
    {
        var message = new Translations("fr")[FlowServerFailureReason.AccessDenied](new[] { "anna" });

        Assert.Equal("Access denied for user anna.", message);
    }

    [Fact]
    public void EveryTextTheClassReadsIsInTheStringsFile()
    {
        var translations = new Translations("en");
        // The keys are the names of all string properties of Translations, plus the string name of
        // every failure reason that has a translation. Each key must have an "en" entry.
        var keys = typeof(Translations).GetProperties().Where(p => p.PropertyType == typeof(string)).Select(p => p.Name)
            .Concat(Enum.GetValues<FlowServerFailureReason>().Where(r => translations[r] != null).Select(Translations.GetStringNameForReason));

        Assert.All(keys, key => Assert.True(translations.GetAllTranslations(key).ContainsKey("en"), key));
    }
}
