/*
 * Carries a logo's bytes and file name across the data contract and derives a stored file name
 * from them. When FileName is non-empty, Identifier yields one fixed Guid and FileServerName joins
 * it with the png extension; otherwise both return empty values. Only Data and FileName are
 * serialized, and the other two are recomputed on each read.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Communication.DC.Administration.Branding
{
    [DataContract]
    public class SharedLogo
    {
        public const string LOGO_FILE_POSTFIX = "png";

        public Guid Identifier
        {
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    return new Guid("40013C5E-7638-47E5-8F9B-9C8697378A2E");
                }

                return Guid.Empty;
            }
        }

        public string FileServerName
        {
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    // For any non-empty FileName this gives the same name: the Guid in its default
                    // lowercase hyphenated form plus ".png", whatever extension the uploaded file
                    // had.
                    return $"{Identifier}.{LOGO_FILE_POSTFIX}";
                }

                return string.Empty;
            }
        }

        /// <summary>
        ///     logo as byte array
        /// </summary>
        [DataMember]
        public byte[] Data { get; set; }

        /// <summary>
        ///     file name of logo
        /// </summary>
        [DataMember]
        public string FileName { get; set; }
    }
}
