/*
 * Exposes the current theme and default text color; Theme lists the available modes.
 */
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Shared;

public interface IThemeManager
{
	Theme GetCurrentTheme();

	ColorCode GetDefaultTextColor();
}

public enum Theme
{
	Default,
	Dark,
	Light
}
