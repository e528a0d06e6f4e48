/*
 * Maps the stored theme setting to a Theme and picks the default text color from it. Any value it
 * does not recognise falls back to Theme.Default.
 */
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class ThemeManager : IThemeManager
{
    private readonly ISettings _settings;

    public ThemeManager(ISettings settings)
    {
        _settings = settings;
    }

    public Theme GetCurrentTheme()
    {
        // Matching here is exact and case-sensitive, so "dark" becomes Default, while GetTheme
        // below would turn it into Dark.
        return _settings.Theme switch
        {
            "Default" => Theme.Default,
            "Dark" => Theme.Dark,
            "Light" => Theme.Light,
            _ => Theme.Default
        };
    }

    /// <summary>
    /// Null, empty or unknown names give Default; "DARK" or "dark" give Dark.
    /// </summary>
    public static Theme GetTheme(string? theme)
    {
        if (theme == null)
        {
            return Theme.Default;
        }

        if (theme.Equals("Dark", System.StringComparison.OrdinalIgnoreCase))
        {
            return Theme.Dark;
        }

        if (theme.Equals("Light", System.StringComparison.OrdinalIgnoreCase))
        {
            return Theme.Light;
        }

        return Theme.Default;
    }

    public ColorCode GetDefaultTextColor()
    {
        var currentTheme = GetCurrentTheme();
        // Only Dark gets white text; Light and Default both get black.
        if (currentTheme == Theme.Dark)
        {
            return ColorCode.White;
        }

        return ColorCode.Black;
    }
}
