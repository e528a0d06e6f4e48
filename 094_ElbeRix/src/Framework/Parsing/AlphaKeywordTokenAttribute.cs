/*
 * Field attribute that accepts any number of keyword name strings.
 */
using System;

namespace ElbeRix.Framework.Parsing
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AlphaKeywordTokenAttribute : Attribute
    {
        public AlphaKeywordTokenAttribute(params String[] names)
        {
        }
    }
}
