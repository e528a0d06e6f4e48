/*
 * Version-1 stored form of a request to create a customer license: domain name, machine name, a
 * response mapping and a flow version. GetArchiveVersion deserializes a stored BcJObject into it
 * only when the stored version is 1. FlowHomeCreateCustomerLicenseRequestVer2 uses it as the
 * source for older requests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateCustomerLicenseRequestArchive
{
    public class FlowHomeCreateCustomerLicenseRequestVer1 : BcObject
    {
        /// <summary>
        /// Records version 1 together with the type and assembly names that the stored object is
        /// tagged with.
        /// </summary>
        public FlowHomeCreateCustomerLicenseRequestVer1()
        {
            Version = 1;
            TypeFullName = "ElbeRix.Flow.Home.Communication.DC.License.Flow.FlowHomeCreateCustomerLicenseRequest";
            AssemblyName = "ElbeRix.Flow.Home.Communication.DC";
        }

        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }
        public string FlowVersion { get; set; }

        public static FlowHomeCreateCustomerLicenseRequestVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 1)
            {
                return BcSerializer.DeserializeArchive<FlowHomeCreateCustomerLicenseRequestVer1>(jObject);
            }

            // A version other than 1 ends here with a SerializationException carrying the stored
            // type and version; for example, a version-3 object reports version 3.
            throw new SerializationException(String.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
