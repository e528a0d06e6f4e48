/*
 * Checks that an empty configuration manager returns the caller's default for a setting it lacks.
 */
using ElbeRix.Framework.Configuration;

namespace Framework.Tests;

public class ConfigurationTests
{
    [Fact]
    public void EmptyConfigurationGivesTheCallersDefault()
    {
        Assert.Equal("fallback", new ConfigurationManagerEmpty().GetStringSetting("Missing", "fallback"));
    }
}
