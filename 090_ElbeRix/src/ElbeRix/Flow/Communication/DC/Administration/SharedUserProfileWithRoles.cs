using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    ///     Object that adds roles to a SharedUserProfile object
    /// </summary>
    [DataContract]
    public class SharedUserProfileWithRoles
    {
        /// <summary>
        ///     The User Profile object
        /// </summary>
        [DataMember]
        public SharedUserProfile UserProfile { get; set; }

        /// <summary>
        ///     List of Roles for this user
        /// </summary>
        [DataMember, XmlArray, XmlArrayItem(typeof(SharedRole), ElementName = "SharedRole", Type = typeof(SharedRole))]
        public IEnumerable<SharedRole> Roles { get; set; }
    }
}
