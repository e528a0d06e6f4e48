/*
 * Describes a colour theme sent over the data contract: a palette list, separate banner, header
 * and button colours as hex strings, and active and default flags. A static DefaultTheme instance
 * supplies a preset twelve-colour palette, fixed colours and a fixed Identifier, and is marked
 * both active and default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Communication.DC.Administration.Branding
{
    [DataContract]
    [SuppressMessage("Microsoft.Security", "CA2105:ArrayFieldsShouldNotBeReadOnly")]
    public class SharedTheme
    {
        /// <summary>
        /// One shared instance with public setters and a mutable list, so any change made through
        /// one reference is seen by every later reader of DefaultTheme.
        /// </summary>
        public static readonly SharedTheme DefaultTheme = new SharedTheme
        {
            Name = "Default theme",
            ColorHexCodes =
                new List<string> { "#EDFDD1", "#D0DEEF", "#D3FAF9", "#FAB9E1", "#EFDEF0", "#DDF4FF", "#FFF9CD", "#FFB5B7", "#D0EDB6", "#BAECDB", "#E0D3C7", "#FAE1C2" },
            ColorHexCodeBanner = "#FFFFFF",
            ColorHexCodeHeader = "#666666",
            ColorHexCodeButton = "#00AAE5",
            Identifier = new Guid("632BA2D6-B6E0-4FE9-B7D9-0DBA94EAD6D9"),
            IsActive = true,
            IsDefault = true
        };

        public SharedTheme()
        {
            // A newly constructed theme starts with an empty palette rather than null; object
            // initializers such as DefaultTheme's replace this list with their own.
            ColorHexCodes = new List<string>();
        }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<string> ColorHexCodes { get; set; }

        [DataMember]
        public string ColorHexCodeHeader { get; set; }

        [DataMember]
        public string ColorHexCodeBanner { get; set; }

        [DataMember]
        public string ColorHexCodeButton { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }
    }
}
