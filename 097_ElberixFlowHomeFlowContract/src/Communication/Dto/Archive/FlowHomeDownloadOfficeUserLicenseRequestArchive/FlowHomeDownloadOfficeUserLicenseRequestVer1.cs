/*
 * Version-1 stored form of a request to download an office user license. It names the user license
 * key, motherboard and CPU ids, and a response mapping. GetArchiveVersion deserializes a stored
 * BcJObject only when its version is 1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeDownloadOfficeUserLicenseRequestArchive
{
    public class FlowHomeDownloadOfficeUserLicenseRequestVer1 : BcObject
    {
        public FlowHomeDownloadOfficeUserLicenseRequestVer1()
        {
            // Only the version number is stamped here.
            Version = 1;
        }

        public Guid UserLicenseKey { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }

        public static FlowHomeDownloadOfficeUserLicenseRequestVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 1)
            {
                return BcSerializer.DeserializeArchive<FlowHomeDownloadOfficeUserLicenseRequestVer1>(jObject);
            }

            // Any other version fails with a SerializationException naming the stored type and
            // version.
            throw new SerializationException(String.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
