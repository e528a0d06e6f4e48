using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    /// <summary>
    ///     Marks a method as being able to return a specific error code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CanFailWithAttribute : Attribute
    {
        /// <summary>
        /// The When argument is stored as Description. AllowMultiple allows one attribute per error
        /// code.
        /// </summary>
        public CanFailWithAttribute(int ErrorCode, string When)
        {
            this.ErrorCode = ErrorCode;
            this.Description = When;
        }

        public int ErrorCode { get; }

        public string Description { get; }
    }
}
