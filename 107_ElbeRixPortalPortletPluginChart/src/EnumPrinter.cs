using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Portal.PortletPlugin.Chart
{
    public static class EnumPrinter
    {
        /// <summary>
        /// Reads the Description attribute of the enum member, for use as a display name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            // A value with no named member, such as a cast integer, yields no field here and
            // takes the fallback text below.
            FieldInfo fi = value.GetType().GetField(value.ToString());
            if (fi == null) return "Not Yet Undefined" + value;
            DescriptionAttribute[] attributes =
                (DescriptionAttribute[]) fi.GetCustomAttributes(typeof(DescriptionAttribute), true);
            if (attributes.Length > 0) return attributes.First().Description;
            // A member without a Description falls back to this text followed by the member name.
            return "Not Yet Undefined" + value;
        }
    }
}
