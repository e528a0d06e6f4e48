/*
 * Carries a logo's raw bytes and file name. When a file name is set, the logo gets one fixed
 * identifier and a server file name built from it; otherwise both are empty.
 */
using System;
using System.ServiceModel;
using Elberix.Flow.Communication.Failures;

namespace Elberix.Flow.Communication.DC.Administration.Branding
{
    public class SharedLogo
    {
        public const string LOGO_FILE_POSTFIX = "png";

        public Guid Identifier {
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    return new Guid("40013C5E-7638-47E5-8F9B-9C8697378A2E");
                }
                else
                {
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Built from Identifier plus the png postfix, so every non-empty FileName gives the same
        /// server name whatever its text, and an empty or null one gives an empty string.
        /// </summary>
        public string FileServerName {
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    return $"{Identifier}.{LOGO_FILE_POSTFIX}";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public byte[] Data { get; set; }

        public string FileName { get; set; }

    }
}
