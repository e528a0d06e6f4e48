/*
 * Describes a named group of roles with an InheritChildren flag and captions on three properties;
 * ToString shows DisplayName.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;

namespace ElbeRix.Flow.Communication.DC.Administration
{   
    /// <summary>
    /// KnownType lets data-contract serialization accept SharedApplicationPackageRole objects where
    /// SharedRole is declared, as in the Roles list.
    /// </summary>
    [KnownType(typeof(SharedApplicationPackageRole))]
    public class SharedRoleTree
    {
        [SharedFriendlyName("Group ID")]
        public string Name { get; set; }

        [SharedFriendlyName("Group Name")]
        public string DisplayName { get; set; }

        [SharedFriendlyName("Inherit Children")]
        public bool InheritChildren { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }

        public List<SharedRole> Roles { get; set; }
    }
}
