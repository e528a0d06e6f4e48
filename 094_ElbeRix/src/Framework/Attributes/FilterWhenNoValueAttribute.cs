/*
 * Attribute that may name another property by string; the name is fixed at construction.
 */
using System;

namespace ElbeRix.Framework.Attributes
{
    public class FilterWhenNoValueAttribute : Attribute
    {
        public String ValuePropertyName { get; private set; }

        /// <summary>
        /// This form leaves ValuePropertyName null.
        /// </summary>
        public FilterWhenNoValueAttribute()
        {
        }

        public FilterWhenNoValueAttribute(String valuePropertyName)
        {
            ValuePropertyName = valuePropertyName;
        }
    }
}
