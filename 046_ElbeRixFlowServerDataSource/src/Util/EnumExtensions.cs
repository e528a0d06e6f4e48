using System;

namespace ElbeRix.Flow.Server.DataSource.Util
{
    internal static class EnumExtensions
    {
        /// <summary>
        /// The enum's numeric value, as the records store enums in int columns.
        /// </summary>
        public static int AsInt<TEnum>(this TEnum value) where TEnum : Enum
        {
            return Convert.ToInt32(value);
        }
    }
}
