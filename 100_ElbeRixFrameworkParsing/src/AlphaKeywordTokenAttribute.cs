using System;

namespace ElbeRix.Framework.Parsing
{
    /// <summary>
    /// Provides names and values that may be parsed into a token.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AlphaKeywordTokenAttribute : Attribute
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public AlphaKeywordTokenAttribute(params string[] names)
        {
        }
    }
}
