/*
 * Adds unrelated extension methods on object: testing membership in an argument list, binary
 * serialization to a byte array, a display string, and a null-or-DBNull check. The methods share
 * no state.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace ElbeRix.WorkflowDesigner
{
    public static class GeneralExtensions
    {
        public static bool In(this object o, params object[] values)
        {
            // Contains compares with object.Equals, so boxed values match by value; for example,
            // 3.In(1, 3) is true.
            return values.Contains(o);
        }

        public static byte[] ToByteArray(this object obj)
        {
            var serializer = new BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        public static string GetDisplayName(this object obj)
        {
            if (obj == null)
                return null;
            // An empty string gets a visible marker, and a DateTime is shown as a short date
            // without its time.
            if (obj is string && (string) obj == string.Empty)
                return "EMPTY";
            if (obj is DateTime)
                return ((DateTime) obj).ToShortDateString();
            return obj.ToString();
        }

        public static bool IsNullOrDbNull(this object obj)
        {
            return obj == null || obj is DBNull;
        }
    }
}
