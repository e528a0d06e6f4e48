namespace Elberix.Framework.Common.Extensions
{
    using System;

    /// <summary>
    /// Extension methods for Guid.
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// Short Guid allowe underscore char.
        /// </summary>
        public const string SHORT_GUID_UNDERSCORE = "_";

        /// <summary>
        /// Short Guid allowed the dash char.
        /// </summary>
        public const string SHORT_GUID_DASH = "-";

        /// <summary>
        /// Converts a Guid to a shorter version. This is done to save screenspace in the UI.
        /// We also strip of '=' as those chars are not suitable as part of UrlParameters.
        /// </summary>
        /// <param name="guid">Guid to convert.</param>
        /// <returns>A shorter string representing the guid. Does not throws since we don't allow "funky" chars that needs encoding.</returns>
        public static string ToShortGuid(this Guid guid)
        {
            // 16 bytes encode to 24 Base64 characters whose last two are always "==", so 22
            // characters keep every bit. '/' and '+' are swapped out for URL use.
            return Convert.ToBase64String(guid.ToByteArray()).Replace("/", SHORT_GUID_UNDERSCORE).Replace("+", SHORT_GUID_DASH).Substring(0, 22);
        }

        /// <summary>
        /// Check if a guid is empty.
        /// </summary>
        /// <param name="guid">Guid to test.</param>
        /// <returns>A bool telling us if the guid is empty.</returns>
        public static bool IsEmpty(this Guid guid)
        {
            return guid == Guid.Empty;
        }

        /// <summary>
        /// If this object is empty - return the guid OTHER.
        /// </summary>
        /// <param name="guid">This object.</param>
        /// <param name="other">Guid to compare with.</param>
        /// <returns>The guid OTHER if this object is empty.</returns>
        public static Guid IfEmpty(this Guid guid, Guid other)
        {
            return guid.IsEmpty() ? other : guid;
        }

        /// <summary>
        /// Clips the short Guid to make it shorter by choosing the 5 first characters instead of all 22.
        /// </summary>
        /// <param name="guid">Guid to convert.</param>
        /// <returns>A shorter string representing the guid. Does not throws since we don't allow "funky" chars that needs encoding.</returns>
        public static string ToClippedShortGuid(this Guid guid)
        {
            // Five characters hold 30 bits, so different Guids can share a clipped value, and it
            // cannot be parsed back.
            return guid.ToShortGuid().Substring(0, 5);
        }

        /// <summary>
        /// Converts shorter form of guid back to a full Guid.
        /// </summary>
        /// <param name="value">Shorter form of guid.</param>
        /// <returns>A real Guid.</returns>
        public static Guid ParseShortGuid(this string value)
        {
            // 36 is the hyphenated Guid text length. Any other length is treated as the short
            // form.
            if (value.Length == 36)
            {
                return Guid.Parse(value);
            }
            else
            {
                // A null value throws at Length above. Bad length or characters make
                // FromBase64String throw FormatException.
                value = value.Replace(SHORT_GUID_UNDERSCORE, "/").Replace(SHORT_GUID_DASH, "+");
                // Appending "==" restores the padding cut by ToShortGuid, so 22 characters decode
                // to 16 bytes.
                return new Guid(Convert.FromBase64String(value + "=="));
            }
        }

        /// <summary>
        /// Will return the Guid (or Guid.Empty if null).
        /// </summary>
        /// <param name="guid">Guid in question.</param>
        /// <returns>Guid or Guid.Empty.</returns>
        public static Guid ToGuid(this Guid? guid)
        {
            return guid ?? Guid.Empty;
        }
    }
}
