using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    /// <summary>
    /// Marks a type or part of a type as mandatory on a request.
    /// Used to be reflective upon container definitions, to ensure everything
    /// required is supplied per invocation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Field)]
    public class IsMandatoryAttribute : Attribute
    {
        public bool IsMandatory { get; }

        /// <summary>
        /// Constructs a new instance of <see cref="IsMandatoryAttribute"/>.
        /// </summary>
        /// <param name="isMandatory">if true, the input part is considered mandatory</param>
        public IsMandatoryAttribute(bool isMandatory)
        {
            IsMandatory = isMandatory;
        }
    }
}
