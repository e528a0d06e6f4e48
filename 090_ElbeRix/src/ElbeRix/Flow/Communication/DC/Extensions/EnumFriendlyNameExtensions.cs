using System;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class EnumFriendlyNameExtensions
    {
        /// <summary>
        /// Returns the attribute's Name when present, else the enum name; a value without a defined
        /// member has no field and gets the enum name too.
        /// </summary>
        public static string FriendlyName(this Enum value)
        {
            object[] memInfo = value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(SharedFriendlyNameAttribute), false);

            return memInfo?.Length > 0 ? ((SharedFriendlyNameAttribute) memInfo[0]).Name : value.ToString();
        }
    }
}
