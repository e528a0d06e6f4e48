using System;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>
    /// Marks a method as an API method, with an ordering value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ApiMethodAttribute : Attribute
    {
        public int Order { get; }

        public ApiMethodAttribute(int order)
        {
            Order = order;
        }

        /// <summary>
        /// Without an argument the order is 1.
        /// </summary>
        public ApiMethodAttribute()
        {
            Order = 1;
        }
    }
}
