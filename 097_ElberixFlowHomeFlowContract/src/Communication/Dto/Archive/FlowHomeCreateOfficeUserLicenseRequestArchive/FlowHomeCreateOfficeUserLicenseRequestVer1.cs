/*
 * Version-1 stored form of a request to create an office user license. It holds a customer license
 * key, the user's name and email, motherboard and CPU ids, a flow version and a response mapping.
 * GetArchiveVersion accepts only a stored version of 1 and throws otherwise, since there is no
 * older form to fall back to.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateOfficeUserLicenseRequestArchive
{
    public class FlowHomeCreateOfficeUserLicenseRequestVer1 : BcObject
    {
        public FlowHomeCreateOfficeUserLicenseRequestVer1()
        {
            // Only the version is set; no type or assembly name is assigned for this request.
            Version = 1;
        }

        public Guid CustomerLicenseKey { get; set; }
        public string Name { get; set; }
        public string UserEmail { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
        public string FlowVersion { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }

        public static FlowHomeCreateOfficeUserLicenseRequestVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 1)
            {
                return BcSerializer.DeserializeArchive<FlowHomeCreateOfficeUserLicenseRequestVer1>(jObject);
            }

            // The message carries both the stored type and the version that was found, for example
            // version 2 for a newer object.
            throw new SerializationException(String.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
