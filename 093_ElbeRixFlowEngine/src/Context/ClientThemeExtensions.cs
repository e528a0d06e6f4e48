/*
 * Maps each ClientTheme to a capitalised name, "Light" or "Dark", and any other value to "Unknown
 * Theme".
 */
namespace ElbeRix.Flow.Engine.Context;

public static class ClientThemeExtensions
{
	public static string ToName(this ClientTheme clientTheme)
	{
		return clientTheme switch {
			ClientTheme.Light => "Light",
			ClientTheme.Dark => "Dark",
			_ => "Unknown Theme",
		};
	}
}
