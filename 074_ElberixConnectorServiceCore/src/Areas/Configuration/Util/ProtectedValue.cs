using System.Diagnostics;
using Microsoft.AspNetCore.DataProtection;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Util
{
    /// <summary>
    /// A string wrapper whose only purpose is to make ProtectedValueJsonConverter encrypt it in
    /// JSON; strings convert in both directions implicitly.
    /// </summary>
    [DebuggerDisplay("{value}")]
    public class ProtectedValue
    {
        public static implicit operator ProtectedValue(string input)
        {
            return new ProtectedValue { value = input };
        }
        public static implicit operator string(ProtectedValue protectedValue)
        {
            // For some reason this is called when serializing 
            // an anonymous type that has an ProtectedValue property...
            // It will serialize "null" then (not null)
            if (protectedValue == null)
            {
                // A null wrapper converts to a null string, so callers can test it with a cast to
                // string.
                return null;
            }
            return protectedValue.value;
        }

        private string value;
    }
}
