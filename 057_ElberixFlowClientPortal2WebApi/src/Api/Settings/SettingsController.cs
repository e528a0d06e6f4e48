/*
 * Reads and writes portal settings stored as key/value properties through the portal property
 * service, turning them into typed DTOs on read and back into strings on write. Reads look keys up
 * with Single, so each required key must appear exactly once, and bool and int values are parsed
 * from their stored text; presentation mode is JSON handled by the injected converter. Writes
 * store booleans with ToString, giving "True" or "False", which bool.Parse reads back. Updating
 * the style title also sends it to the translation service. Only the full portal settings read has
 * no [NcAuthorize].
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Settings;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Translations;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Settings
{
    /// <summary>
    /// Controller for reading and updating portal settings
    /// </summary>
    [Route("api/settings")]
    public class SettingsController : BaseController
    {
        private readonly IPortalPropertyService propertyService;
        /// <summary>
        /// Converts PresentationMode between its stored JSON string and PresentationModeModel.
        /// </summary>
        private readonly INcJsonConverter converter;
        /// <summary>
        /// Used only by UpdateStyles to pass on the new title.
        /// </summary>
        private readonly ITranslationService<string> portalTranslationService;

        /// <summary>
        /// constructor
        /// </summary>
        public SettingsController(IHeaders headers, IHeadersReader headersReader, IPortalPropertyService propertyService, INcJsonConverter converter, ITranslationService<string> portalTranslationService) : base(headers, headersReader)
        {
            this.propertyService = propertyService ?? throw new ArgumentNullException(nameof(propertyService));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
            this.portalTranslationService = portalTranslationService;
        }

        [HttpGet]
        [Route("portal")]
        public SettingsDto GetPortalSettings()
        {
            // The properties are read once into a list, and every lookup below filters that same
            // list.
            var portalSettings = propertyService.GetProperties().ToList();

            // Single throws InvalidOperationException if the key is missing or appears more than
            // once, so each key below must exist exactly once.
            var logoProperty = portalSettings.Single(x => x.PropertyKey == "PortalLogo").PropertyValue;

            // A null or empty custom logo falls back to the default logo; GetStyles returns both
            // values separately without this fallback.
            if (string.IsNullOrEmpty(logoProperty))
            {
                logoProperty = portalSettings.Single(x => x.PropertyKey == "PortalDefaultLogo").PropertyValue;
            }

            // bool.Parse accepts only "True" or "False" in any casing, and int.Parse needs an
            // integer string; any other stored text throws FormatException and fails the request.
            var settingsDto = new SettingsDto
            {
                Title = portalSettings.Single(x => x.PropertyKey == "Text").PropertyValue,
                NavigationPanelMode = portalSettings.Single(x => x.PropertyKey == "NavigationPanelMode").PropertyValue,
                NavPanelState = portalSettings.Single(x => x.PropertyKey == "NavPanelState").PropertyValue,
                LevelsInTopNavigation = int.Parse(portalSettings.Single(x => x.PropertyKey == "LevelsInTopNavigation").PropertyValue),
                Breadcrumbs = bool.Parse(portalSettings.Single(x => x.PropertyKey == "Breadcrumbs").PropertyValue),
                Logo = logoProperty,
                PresentationMode = converter.DeserializeObject<PresentationModeModel>(portalSettings.Single(x => x.PropertyKey == "PresentationMode").PropertyValue),
                ThemeName = portalSettings.Single(x => x.PropertyKey == "Theme").PropertyValue,
                Favicon = portalSettings.Single(x => x.PropertyKey == "PortalFavicon").PropertyValue,
                PushNotificationsEnabled = bool.Parse(portalSettings.Single(x => x.PropertyKey == "PushNotificationsEnabled").PropertyValue),
                IsThemeExtended = bool.Parse(portalSettings.Single(x => x.PropertyKey == "IsThemeExtended").PropertyValue),
                IsLocalTimeConversionEnabled = bool.Parse(portalSettings.Single(x => x.PropertyKey == "IsLocalTimeConversionEnabled").PropertyValue)
            };

            // GlobalVariables is optional: SingleOrDefault with ?. gives null when the key is
            // absent.
            var globalVariables = portalSettings.SingleOrDefault(x => x.PropertyKey == "GlobalVariables")?.PropertyValue;

            // The stored text is split on commas without trimming, so "a,b" becomes ["a","b"] and
            // "a, b" becomes ["a"," b"]; a missing, empty or whitespace value gives null, not an
            // empty list.
            settingsDto.GlobalVariables = !string.IsNullOrWhiteSpace(globalVariables) ? globalVariables.Split(',').ToList() : null;

            return settingsDto;
        }

        /// <summary>
        /// Method returns the name of the theme and whether it is extended.
        /// </summary>
        [HttpGet]
        [Route("theme")]
        [NcAuthorize]
        public ThemeSettings GetCurrentTheme()
        {
            var settings = new ThemeSettings();

            // The filter keeps only Theme and IsThemeExtended, so the else branch below only ever
            // parses IsThemeExtended.
            var themePortalProperties = propertyService.GetProperties().Where(x => ThemePropertyNames.Contains(x.PropertyKey));

            // A missing property leaves its field at the value ThemeSettings starts with.
            foreach (var prop in themePortalProperties)
            {
                if (prop.PropertyKey == "Theme")
                {
                    settings.Name = prop.PropertyValue;
                }
                else
                {
                    settings.IsExtended = bool.Parse(prop.PropertyValue);
                }
            }

            return settings;
        }

        /// <summary>
        /// Method returns the value of the general settings.
        /// </summary>
        [HttpGet]
        [Route("general")]
        [NcAuthorize]
        public SettingsDto GetGeneralSettings()
        {
            // Each value triggers its own GetProperties call, so the properties are read three
            // times, and each key must appear exactly once.
            return new SettingsDto
            {
               PresentationMode = converter.DeserializeObject<PresentationModeModel>(propertyService.GetProperties().Single(x => x.PropertyKey == "PresentationMode").PropertyValue),
               PushNotificationsEnabled = bool.Parse(propertyService.GetProperties().Single(x => x.PropertyKey == "PushNotificationsEnabled").PropertyValue),
               IsLocalTimeConversionEnabled = bool.Parse(propertyService.GetProperties().Single(x => x.PropertyKey == "IsLocalTimeConversionEnabled").PropertyValue)
            };
        }

        /// <summary>
        /// Method returns the value of the style settings.
        /// </summary>
        [HttpGet]
        [Route("styles")]
        [NcAuthorize]
        public StyleSettingsDto GetStyles()
        {
            // Returns both the custom logo and the default logo, with no fallback between them.
            var portalSettings = propertyService.GetProperties().ToList();

            var settings = new StyleSettingsDto
            {
                Title = portalSettings.Single(x => x.PropertyKey == "Text").PropertyValue,
                Logo = portalSettings.Single(x => x.PropertyKey == "PortalLogo").PropertyValue,
                DefaultLogo = portalSettings.Single(x => x.PropertyKey == "PortalDefaultLogo").PropertyValue,
                ThemeName = portalSettings.Single(x => x.PropertyKey == "Theme").PropertyValue,
                Favicon = portalSettings.Single(x => x.PropertyKey == "PortalFavicon").PropertyValue,
                PortalTheme = new ThemeSettings()
            };

            // Set after the initializer because PortalTheme is created there and IsExtended is a
            // property of it.
            settings.PortalTheme.IsExtended = bool.Parse(portalSettings.Single(x => x.PropertyKey == "IsThemeExtended").PropertyValue);

            return settings;
        }

        [HttpPut]
        [Route("general")]
        [NcAuthorize]
        public void UpdateGeneral([FromBody] SettingsDto settings)
        {
            // The converter serializes the model back to the JSON string that the readers
            // deserialize.
            propertyService.UpdateSetting("PresentationMode", converter.SerializeObject(settings.PresentationMode));
            propertyService.UpdateSetting("PushNotificationsEnabled", settings.PushNotificationsEnabled.ToString());
            propertyService.UpdateSetting("IsLocalTimeConversionEnabled", settings.IsLocalTimeConversionEnabled.ToString());
        }

        [HttpPut]
        [Route("styles")]
        [NcAuthorize]
        public void UpdateStyles([FromBody] StyleSettingsDto styleSettings)
        {
            propertyService.UpdateSetting("Text", styleSettings.Title);
            // The property is written before the translation service is updated.
            portalTranslationService.Update(styleSettings.Title);

            propertyService.UpdateSetting("PortalLogo", styleSettings.Logo);
            propertyService.UpdateSetting("PortalDefaultLogo", styleSettings.DefaultLogo);
            propertyService.UpdateSetting("Theme", styleSettings.ThemeName);
            propertyService.UpdateSetting("PortalFavicon", styleSettings.Favicon);
            // With no PortalTheme in the body, ?. yields null and that null is passed as the
            // value.
            propertyService.UpdateSetting("IsThemeExtended", styleSettings.PortalTheme?.IsExtended.ToString());
        }

        [HttpPut]
        [Route("theme")]
        [NcAuthorize]
        public void UpdateCurrentTheme([FromBody] ThemeSettings themeSettings)
        {
            // A null or empty name keeps the stored theme, while IsThemeExtended is always
            // written.
            if (!string.IsNullOrEmpty(themeSettings.Name))
            {
                propertyService.UpdateSetting("Theme", themeSettings.Name);
            }
            
            propertyService.UpdateSetting("IsThemeExtended", themeSettings.IsExtended.ToString());
        }

        [HttpPut]
        [Route("globalVariables")]
        [NcAuthorize]
        public void UpdateGlobalVariables([FromBody] List<string> globalVariables)
        {
            // Entries are joined with commas, the same separator GetPortalSettings splits on; an
            // entry that itself contains a comma comes back as two, so ["x,y"] is read back as
            // ["x","y"].
            propertyService.UpdateSetting("GlobalVariables", string.Join(",", globalVariables));
        }

        #region private

        /// <summary>
        /// Names the properties that GetCurrentTheme keeps; "Theme" is the only one read as text,
        /// and the rest are parsed as bool.
        /// </summary>
        private static string[] ThemePropertyNames = { "Theme", "IsThemeExtended" };

        #endregion
    }
}
