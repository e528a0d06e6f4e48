/*
 * Guard helpers for argument checks: each throws on invalid input and otherwise returns the same
 * argument, so a check can sit inline in an assignment, e.g. _name =
 * name.VerifyNotNullNorEmpty(nameof(name)).
 */
using System;
using System.Linq;

namespace Elberix.Framework.Caching.Extensions
{
    public static class Verify
    {
        public static TParameter VerifyNotNull<TParameter>(this TParameter parameter, string parameterName)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            return parameter;
        }

        public static string VerifyNotNullNorEmpty(this string parameter, string parameterName)
        {
            if (string.IsNullOrEmpty(parameter))
            {
                throw new ArgumentException($"The parameter '{parameterName}' value: '{parameter}' is null or empty.");
            }

            return parameter;
        }

        public static System.Collections.Generic.IEnumerable<TParameter> VerifyNotNullNorEmpty<TParameter>(this System.Collections.Generic.IEnumerable<TParameter> parameter, string parameterName)
        {
            // Any() reads at most the first element, so a lazily built sequence is partly
            // enumerated here; the message prints the sequence's ToString, not its items.
            if (parameter == null || !parameter.Any())
            {
                throw new ArgumentException($"The parameter '{parameterName}' value: '{parameter}' is null or empty.");
            }

            return parameter;
        }

        public static int VerifyPositiveInteger(this int parameter, string parameterName)
        {
            // Zero and negative values throw; 1 is the smallest value accepted.
            if (parameter < 1)
            {
                throw new ArgumentException($"The parameter '{parameterName}' value: '{parameter}' is not a positive integer.");
            }

            return parameter;
        }
    }
}
