/*
 * Collects setting key names as constants, each equal to its own identifier through nameof.
 * Because each value comes from the name, renaming a constant also changes its string value.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Settings
{
    public class DefinedSettings
    {
        /// <summary>
        /// Unlike the static fields of DatasourceTypeDto, these are const, so they can be used in
        /// switch cases and attribute arguments.
        /// </summary>
        public const string PortalLogo = nameof(PortalLogo);
        public const string PortalDefaultLogo = nameof(PortalDefaultLogo);
        public const string Text = nameof(Text);
        public const string Code = nameof(Code);
        public const string NavigationPanelMode = nameof(NavigationPanelMode);        
        public const string Breadcrumbs = nameof(Breadcrumbs);
        public const string NavPanelState = nameof(NavPanelState);
        public const string LevelsInTopNavigation = nameof(LevelsInTopNavigation);
        public const string PresentationMode = nameof(PresentationMode);
        public const string Theme = nameof(Theme);
        public const string PortalFavicon = nameof(PortalFavicon);
        public const string PushNotificationsEnabled = nameof(PushNotificationsEnabled);
        public const string GlobalVariables = nameof(GlobalVariables);
        public const string IsThemeExtended = nameof(IsThemeExtended);
        public const string IsLocalTimeConversionEnabled = nameof(IsLocalTimeConversionEnabled);
    }
}
