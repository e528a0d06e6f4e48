using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Strings;

namespace Communication.Tests;

public class StringsTests
{
    [Fact]
    public void LooksUpStringInEnglishAndGerman()
    {
        Assert.Equal("Are you sure?", new Translations("en").AreYouSure);
        Assert.Equal("Sind Sie sicher?", new Translations("de").AreYouSure);
    }

    [Fact]
    public void MissingLanguageFallsBackToEnglish()
    {
        var message = new Translations("fr")[FlowServerFailureReason.AccessDenied](new[] { "anna" });

        Assert.Equal("Access denied for user anna.", message);
    }
}
