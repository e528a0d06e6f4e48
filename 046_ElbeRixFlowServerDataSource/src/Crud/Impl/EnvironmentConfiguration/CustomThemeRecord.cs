/*
 * A row of the DBCustomTheme table with conversions to and from SharedTheme. The list of color
 * codes is stored as one serialized string, while the banner, header and button colors are plain
 * columns. On read, any of those three that is null falls back to the matching
 * SharedTheme.DefaultTheme value, so a row without them still yields full colors.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.EnvironmentConfiguration
{
    using System;
    using System.Collections.Generic;

    using Communication.DC.Administration.Branding;

    [Table("DBCustomTheme")]
    public class CustomThemeRecord
    {
        [PrimaryKey]
        public Guid Identifier { get; set; }

        public string Name { get; set; }

        public string ColorHexCodesJson { get; set; }

        public string ColorHexCodeBanner { get; set; }

        public string ColorHexCodeHeader { get; set; }

        public string ColorHexCodeButton { get; set; }

        public bool IsActive { get; set; }

        public bool IsDefault { get; set; }

        public static CustomThemeRecord FromDomain(SharedTheme sharedTheme, ICrudStoreSerializer serializer)
        {
            return new CustomThemeRecord
            {
                Identifier = sharedTheme.Identifier,
                Name = sharedTheme.Name,
                ColorHexCodesJson = serializer.Serialize(sharedTheme.ColorHexCodes),
                ColorHexCodeBanner = sharedTheme.ColorHexCodeBanner,
                ColorHexCodeHeader = sharedTheme.ColorHexCodeHeader,
                ColorHexCodeButton = sharedTheme.ColorHexCodeButton,
                IsActive = sharedTheme.IsActive,
                IsDefault = sharedTheme.IsDefault
            };
        }

        /// <summary>
        /// For example, a row whose ColorHexCodeHeader is null returns
        /// DefaultTheme.ColorHexCodeHeader. An empty string is not null, so it is kept as stored.
        /// </summary>
        public SharedTheme ToDomain(ICrudStoreSerializer serializer)
        {
            return new SharedTheme
            {
                Identifier = Identifier,
                Name = Name,
                ColorHexCodes = serializer.Deserialize<List<string>>(ColorHexCodesJson),
                ColorHexCodeBanner = ColorHexCodeBanner ?? SharedTheme.DefaultTheme.ColorHexCodeBanner,
                ColorHexCodeHeader = ColorHexCodeHeader ?? SharedTheme.DefaultTheme.ColorHexCodeHeader,
                ColorHexCodeButton = ColorHexCodeButton ?? SharedTheme.DefaultTheme.ColorHexCodeButton,
                IsActive = IsActive,
                IsDefault = IsDefault
            };
        }
    }
}
