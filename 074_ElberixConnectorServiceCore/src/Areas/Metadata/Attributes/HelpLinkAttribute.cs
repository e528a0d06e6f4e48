using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Attributes
{
    /// <summary>
    ///     Marks a container or a method as having an associated help link
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class HelpLinkAttribute : Attribute
    {

        /// <summary>
        /// With this constructor, AppendToParent keeps its initializer value of false.
        /// </summary>
        public HelpLinkAttribute(string helpLink)
        {
            HelpLink = helpLink;
        }

        /// <summary>
        ///     A string representing the HelpLink for the class / method
        /// </summary>
        public string HelpLink { get; }

        /// <summary>
        ///     Appends the HelpLink to the parent class if any, otherwise
        ///     this value does nothing. The parent HelpLink AND this HelpLink
        ///     will be visible in Connections Admin.
        /// </summary>
        public HelpLinkAttribute(string helpLink, bool appendToParent) 
        { 
            // Only this constructor can set AppendToParent to true.
            HelpLink = helpLink;
            AppendToParent = appendToParent;
        }
        /// <summary>
        /// This default applies only when the single-argument constructor is used.
        /// </summary>
        public bool AppendToParent { get; } = false;
    }
}
