/*
 * Holds version 1 of an archived usage rights record: a set of user counts, a list of connector
 * species and on/off flags for clients and features. GetArchiveVersion deserializes the object
 * only when BcEqual passes for version 1 and the type name the constructor sets. Any other object
 * throws SerializationException.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.Flow.Home.Communication.DC.Archive.FlowServerUsageRightsArchive
{
    public class FlowServerUsageRightsVer1 : BcObject
    {
        public FlowServerUsageRightsVer1()
        {
            Version = 1;
            TypeFullName = "ElbeRix.License.Usage.FlowServerUsageRights";
            AssemblyName = "ElbeRix.License";
        }

        /// <summary>
        /// The counts are plain ints with no range check in this class. A directly constructed
        /// instance starts them at 0 and the flags at false.
        /// </summary>
        public int NumberOfTransactionUsers { get; set; }
        public int NumberOfFullUsers { get; set; }
        public int NumberOfMachineUsers { get; set; }
        public int NumberOfLimitedUserWorkflowGrants { get; set; }
        public int NumberOfPortalUsers { get; set; }
        public int NumberOfDesignerUsers { get; set; }
        public int NumberOfAdministratorUsers { get; set; }
        /// <summary>
        /// Stays null on a directly constructed instance, because no initializer creates the list.
        /// </summary>
        public List<string> ConnectorSpecies { get; set; }
        public bool AllowWebClient { get; set; }
        public bool AllowWindowsCeClient { get; set; }
        public bool AllowPortal { get; set; }
        public bool AllowAndroidClient { get; set; }
        public bool AllowIosClient { get; set; }
        public bool AllowOffline { get; set; }
        public bool AllowBranding { get; set; }

        public static FlowServerUsageRightsVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcEqual(1, "ElbeRix.License.Usage.FlowServerUsageRights"))
            {
                return BcSerializer.DeserializeArchive<FlowServerUsageRightsVer1>(jObject);
            }

            // The message carries the stored type and version, for example "Object <type> in
            // version 2".
            throw new SerializationException(string.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }
    }
}
