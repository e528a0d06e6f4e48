/*
 * Describes a server folder: its identifier, name, parent identifier, an optional subscription
 * link, an application package flag, a lock flag and a hashed key. A parent identifier of
 * Guid.Empty stands for no parent, as the property name shows. The constructor without a link
 * passes null on to the full constructor. IsSubscribed is not stored: it is worked out from the
 * link on each read.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerFolder
    {
        /// <summary>
        /// Forwards to the full constructor with a null subscription link, so IsSubscribed is false
        /// for folders built this way.
        /// </summary>
        public SharedFlowServerFolder(Guid identifier,string name,Guid parentIdentifierOrEmptyGuid,bool applicationPackage,bool locked,string hashedKey) :this(identifier,name,parentIdentifierOrEmptyGuid,null,applicationPackage,locked,hashedKey)
        { }

        public SharedFlowServerFolder(Guid identifier, string name, Guid parentIdentifierOrEmptyGuid,string subscriptionLinkOrNull,bool applicationPackage, bool locked, string hashedKey)
        {
            Identifier = identifier;
            Name = name;
            ParentIdentifierOrEmptyGuid = parentIdentifierOrEmptyGuid;
            SubscriptionLinkOrNull = subscriptionLinkOrNull;
            IsApplicationPackage = applicationPackage;
            Locked = locked;
            HashedKey = hashedKey;
        }

        public SharedFlowServerFolder(){}

        public Guid Identifier { get; set; }

        public string Name { get; set; }

        public Guid ParentIdentifierOrEmptyGuid { get; set; }

        /// <summary>
        /// Both null and "" count as not subscribed; only a link with at least one character gives
        /// true.
        /// </summary>
        public bool IsSubscribed { get { return !String.IsNullOrEmpty(SubscriptionLinkOrNull); } }

        public bool IsApplicationPackage { get; set; }

        public bool  Locked { get; set; }

        public string HashedKey { get; set; }

        public string SubscriptionLinkOrNull { get; set; }
    }
}
