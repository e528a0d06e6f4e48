/*
 * Lists the two client themes, Light and Dark, named by ClientThemeExtensions.ToName.
 */
namespace ElbeRix.Flow.Engine;

public enum ClientTheme
{
	Light,
	Dark
}
