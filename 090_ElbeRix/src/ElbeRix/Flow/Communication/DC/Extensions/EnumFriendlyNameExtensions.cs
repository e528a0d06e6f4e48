using System;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class EnumFriendlyNameExtensions
    {
        /// <summary>
        /// Returns the attribute's Name when present, else the enum name; a value without a defined
        /// member makes GetField return null and throws.
        /// </summary>
        public static string FriendlyName(this Enum value)
        {
            object[] memInfo = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(SharedFriendlyNameAttribute), false);

            return memInfo.Length > 0 ? ((SharedFriendlyNameAttribute) memInfo[0]).Name : value.ToString();
        }
    }
}
