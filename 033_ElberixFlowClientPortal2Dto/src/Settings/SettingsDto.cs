/*
 * Bundles portal settings: title, logos, navigation layout, presentation mode, push notifications,
 * theme, favicon, global variables and local time conversion. Logo, ThemeName and Favicon are
 * named differently from the DefinedSettings keys PortalLogo, Theme and PortalFavicon.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Settings
{
    public class SettingsDto
    {
        public string Title { get; set; }
        public string Logo { get; set; }
        public string DefaultLogo { get; set; }
        public bool Breadcrumbs { get; set; }
        public string NavigationPanelMode { get; set; }
        public string NavPanelState { get; set; }
        public int LevelsInTopNavigation { get; set; }
        public PresentationModeModel PresentationMode { get; set; }
        public bool PushNotificationsEnabled { get; set; }
        public string ThemeName { get; set; }
        public string Favicon { get; set; }
        public List<string> GlobalVariables { get; set; }
        public bool IsThemeExtended { get; set; }
        public bool IsLocalTimeConversionEnabled { get; set; }
    }
}
