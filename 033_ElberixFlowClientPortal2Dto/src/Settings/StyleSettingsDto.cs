/*
 * Holds the styling part of the portal settings: title, logos, theme name, favicon and a
 * ThemeSettings object.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Settings
{
    public class StyleSettingsDto
    {
        public string Title { get; set; }
        public string Logo { get; set; }
        public string DefaultLogo { get; set; }
        public string ThemeName { get; set; }
        public string Favicon { get; set; }
        public ThemeSettings PortalTheme { get; set; }
    }
}
