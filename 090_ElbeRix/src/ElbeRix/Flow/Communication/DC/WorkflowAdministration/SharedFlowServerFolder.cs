/*
 * Describes a folder by identifier, name, a parent identifier that may be Guid.Empty, and an
 * optional subscription link. The link decides IsSubscribed.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerFolder
    {
        /// <summary>
        /// Delegates to the four-argument constructor with a null link, so a folder built this way
        /// reports IsSubscribed as false.
        /// </summary>
        public SharedFlowServerFolder(Guid identifier, string name, Guid parentIdentifierOrEmptyGuid)
            : this(identifier, name, parentIdentifierOrEmptyGuid, null)
        {
        }
        public SharedFlowServerFolder(Guid identifier, string name, Guid parentIdentifierOrEmptyGuid, string subscriptionLinkOrNull)
        {
            Identifier = identifier;
            Name = name;
            ParentIdentifierOrEmptyGuid = parentIdentifierOrEmptyGuid;
            SubscriptionLinkOrNull = subscriptionLinkOrNull;
        }

        public SharedFlowServerFolder()
        {
        }

        public Guid Identifier { get; set; }

        public string Name { get; set; }

        public Guid ParentIdentifierOrEmptyGuid { get; set; }

        /// <summary>
        /// Recomputed on each read from the link: null or empty gives false, and any other string
        /// gives true.
        /// </summary>
        public bool IsSubscribed => !string.IsNullOrEmpty(SubscriptionLinkOrNull);

        public string SubscriptionLinkOrNull { get; set; }
    }
}
