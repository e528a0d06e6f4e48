/*
 * Short text forms of Guids, and helpers for empty and nullable Guids.
 */
using System;

namespace ElbeRix.Framework.Util
{
    public static class GuidExtensions
    {
        public const string SHORT_GUID_UNDERSCORE = "_";
        public const string SHORT_GUID_DASH = "-";

        public static string ToShortGuid(this Guid guid)
        {
            // 16 bytes encode to 24 Base64 characters ending in "==". Swapping '/' and '+' keeps
            // the result free of those characters.
            var str = Convert.ToBase64String(guid.ToByteArray());
            str = str.Replace("/", SHORT_GUID_UNDERSCORE).Replace("+", SHORT_GUID_DASH);
            // Dropping the two padding characters leaves 22.
            return str.Substring(0, 22);
        }

        public static bool IsEmpty(this Guid guid)
        {
            return guid == Guid.Empty;
        }

        public static Guid IfEmpty(this Guid guid, Guid other)
        {
            return guid.IsEmpty() ? other : guid;
        }

        public static string ToClippedShortGuid(this Guid guid)
        {
        	var shortGuid = guid.ToShortGuid();
        	// Keeps only the first 5 characters, so it cannot be parsed back.
        	return shortGuid.Substring(0, 5);
        }

        public static Guid ParseShortGuid(this string value)
        {
            // A value as long as the standard hyphenated form is passed to ParseAssistant instead.
            if (value.Length == Guid.Empty.ToString().Length)
                return ParseAssistant.ParseGuid(value);
            value = value.Replace(SHORT_GUID_UNDERSCORE, "/").Replace(SHORT_GUID_DASH, "+");
            // Restores the padding stripped by ToShortGuid: 22 + 2 characters decode back to the
            // 16 Guid bytes.
            var byteArray = Convert.FromBase64String(value + "==");
            return new Guid(byteArray);
        }

        public static Guid ToGuid(this Guid? guid)
        {
            return guid ?? Guid.Empty;
        }
    }
}
