/*
 * Carries branding data: an uploaded logo with its raw bytes and file name, and a color theme.
 * SharedLogo derives both its identifier and its stored file name from whether FileName is set, so
 * clearing the name clears those too. SharedTheme is a settable set of colors plus active and
 * default flags. DefaultTheme is a single static instance shared by every caller, so changing its
 * properties changes them everywhere.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration.Branding
{
    /// <summary>
    /// Shared logo class.
    /// </summary>
    public class SharedLogo
    {
        /// <summary>
        /// Extension used for the stored logo name, whatever extension the uploaded file had.
        /// </summary>
        public const string LOGO_FILE_POSTFIX = "png";

        /// <summary>
        /// Every named logo gets the same fixed GUID, so logos cannot be told apart by it; a null
        /// or empty FileName yields Guid.Empty.
        /// </summary>
        public Guid Identifier { get { return string.IsNullOrEmpty(FileName) ? Guid.Empty : new Guid("40013C5E-7638-47E5-8F9B-9C8697378A2E"); } }
        /// <summary>
        /// Builds the server-side name from Identifier. For example, FileName "brand.jpg" gives
        /// "40013c5e-7638-47e5-8f9b-9c8697378a2e.png". The result is empty when FileName is null or
        /// empty.
        /// </summary>
        public string FileServerName { get { return string.IsNullOrEmpty(FileName) ? string.Empty : string.Format("{0}.{1}", Identifier, LOGO_FILE_POSTFIX); } }

        /// <summary>
        /// The bytes are stored by reference; the setter neither copies nor checks them.
        /// </summary>
        byte[] _data;
        /// <summary>
        /// Raw data of an uploaded file
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        string _fileName;
        /// <summary>
        /// The name of the uploaded file.
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
    }

    /// <summary>
    /// Shared theme class.
    /// </summary>
    public class SharedTheme
    {
        /// <summary>
        /// Default theme.
        /// </summary>
        public static SharedTheme DefaultTheme = new SharedTheme
                                                     {
                                                         Name = "Default theme",
                                                         ColorHexCodes = Framework.Predefined.Constant.ColorHexCodes,
                                                         ColorHexCodeBanner = "#FFFFFF",
                                                         ColorHexCodeHeader = "#666666",
                                                         ColorHexCodeButton = "#00AAE5",
                                                         Identifier = new Guid("632BA2D6-B6E0-4FE9-B7D9-0DBA94EAD6D9"),
                                                         IsActive = true,
                                                         IsDefault = true
                                                     };

        private Guid _identifier;
        private string _name;
        private List<string> _colorHexCodes;
        private string _colorHexCodeHeader;
        private string _colorHexCodeBanner;
        private string _colorHexCodeButton;
        private bool _isActive;
        private bool _isDefault;

        /// <summary>
        /// Starts each new theme with an empty color list so callers can add to it; the setter can
        /// still replace it with null.
        /// </summary>
        public SharedTheme()
        {
            ColorHexCodes = new List<string>();
        }

        public Guid Identifier { get { return _identifier; } set { _identifier = value; } }

        public string Name { get { return _name; } set { _name = value; } }

        public List<string> ColorHexCodes { get { return _colorHexCodes; } set { _colorHexCodes = value; } }

        /// <summary>
        /// Color for header area and "file" in popup window header.
        /// </summary>
        public string ColorHexCodeHeader { get { return _colorHexCodeHeader; } set { _colorHexCodeHeader = value; } }

        /// <summary>
        /// Color for banner area and "circled" in popup window header.
        /// </summary>
        public string ColorHexCodeBanner { get { return _colorHexCodeBanner; } set { _colorHexCodeBanner = value; } }

        /// <summary>
        /// Color for primary buttons in forms.
        /// </summary>
        public string ColorHexCodeButton { get { return _colorHexCodeButton; } set { _colorHexCodeButton = value; } }

        /// <summary>
        /// Nothing here keeps IsActive or IsDefault unique across themes; they are plain flags.
        /// </summary>
        public bool IsActive { get { return _isActive; } set { _isActive = value; } }

        public bool IsDefault { get { return _isDefault; } set { _isDefault = value; } }
    }
}
