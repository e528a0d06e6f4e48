/*
 * Holds a theme's identifier, name, colour palette, header, banner and button colours, and its
 * active and default flags. DefaultTheme is a ready-made instance with a twelve-colour palette,
 * marked both active and default.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Communication.DC.Administration.Branding
{
    public class SharedTheme
    {
        /// <summary>
        /// Created once when the type is first used; every reference reads this same instance and
        /// the same palette list, so a change made through one reference is seen by all.
        /// </summary>
        public static SharedTheme DefaultTheme = new SharedTheme()
        {
            Name = "Default theme",
            ColorHexCodes = new List<string>()
            {
                "#EDFDD1",
                "#D0DEEF",
                "#D3FAF9",
                "#FAB9E1",
                "#EFDEF0",
                "#DDF4FF",
                "#FFF9CD",
                "#FFB5B7",
                "#D0EDB6",
                "#BAECDB",
                "#E0D3C7",
                "#FAE1C2"
            },
            ColorHexCodeBanner = "#FFFFFF",
            ColorHexCodeHeader = "#666666",
            ColorHexCodeButton = "#00AAE5",
            Identifier = new Guid("632BA2D6-B6E0-4FE9-B7D9-0DBA94EAD6D9"),
            IsActive = true,
            IsDefault = true
        };

        public SharedTheme()
        {
            // Starts with an empty list so a newly constructed theme has a non-null palette unless
            // a caller later sets it to null.
            ColorHexCodes = new List<string>();
        }

        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public List<string> ColorHexCodes { get; set; }
        public string ColorHexCodeHeader { get; set; }
        public string ColorHexCodeBanner { get; set; }
        public string ColorHexCodeButton { get; set; }
        public bool IsActive { get; set; }
        public bool IsDefault { get; set; }
    }
}
