/*
 * Version-1 stored form of flow server usage rights. It combines per-kind user counts, a list of
 * connector kinds and switches for each client type, offline use and branding. It has a public
 * parameterless constructor, so it meets the new() constraint of CertificateContentsVer1<T> and
 * CertificateContentsVer2<T> and can be their T. GetArchiveVersion rebuilds it only when BcEqual
 * passes for version 1 and its stored type name.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowServerUsageRightsArchive
{
    public class FlowServerUsageRightsVer1 : BcObject
    {
        /// <summary>
        /// Sets version 1 and the type and assembly names, which GetArchiveVersion also passes to
        /// BcEqual.
        /// </summary>
        public FlowServerUsageRightsVer1()
        {
            Version = 1;
            TypeFullName = "ElbeRix.License.Usage.FlowServerUsageRights";
            AssemblyName = "ElbeRix.License";
        }

        /// <summary>
        /// The counts are plain ints with no range checks in this class, so zero or negative stored
        /// values come through unchanged.
        /// </summary>
        public int NumberOfTransactionUsers { get; set; }
        public int NumberOfFullUsers { get; set; }
        public int NumberOfMachineUsers { get; set; }
        public int NumberOfLimitedUserWorkflowGrants { get; set; }
        public int NumberOfPortalUsers { get; set; }
        public int NumberOfDesignerUsers { get; set; }
        public int NumberOfAdministratorUsers { get; set; }
        /// <summary>
        /// Left null unless the stored object supplies it; the constructor does not create a list.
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

            // A mismatch in version or type name throws a SerializationException that reports the
            // stored type and version.
            throw new SerializationException(String.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
