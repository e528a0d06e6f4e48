/*
 * Version-1 stored form of a request to create a demo license: domain, machine and motherboard
 * identifiers, a response mapping and a flow version. GetArchiveVersion deserializes a stored
 * BcJObject into it only when the stored version is 1. FlowHomeCreateDemoLicenseRequestVer2 uses
 * it to read older requests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateDemoLicenseRequestArchive
{
    public class FlowHomeCreateDemoLicenseRequestVer1 : BcObject
    {
        public FlowHomeCreateDemoLicenseRequestVer1()
        {
            // Sets version 1 and the stored type and assembly names for the demo request.
            Version = 1;
            TypeFullName = "ElbeRix.Flow.Home.Communication.DC.License.Flow.FlowHomeCreateDemoLicenseRequest";
            AssemblyName = "ElbeRix.Flow.Home.Communication.DC";
        }

        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }
        public string FlowVersion { get; set; }

        public static FlowHomeCreateDemoLicenseRequestVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 1)
            {
                return BcSerializer.DeserializeArchive<FlowHomeCreateDemoLicenseRequestVer1>(jObject);
            }

            // Every other version raises a SerializationException that names the stored type and
            // version, so callers never get a partly read request.
            throw new SerializationException(String.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
