/*
 * Version-1 stored form of a request to generate license data. It carries the signed license and
 * usage file contents as strings, the server time, flow version, server path, an optional
 * auto-update flag and a response mapping. GetArchiveVersion reads it only from a version-1
 * object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeGenerateLicenseRequestArchive
{
    public class FlowHomeGenerateLicenseRequestVer1 : BcObject
    {
        public FlowHomeGenerateLicenseRequestVer1()
        {
            Version = 1;
        }

        public string LicenseFileSignedData { get; set; }
        public string UsageFileSignedData { get; set; }
        public DateTime ServerTime { get; set; }
        public string FlowVersion { get; set; }
        /// <summary>
        /// Nullable, so a stored request can leave this unset rather than true or false.
        /// </summary>
        public bool? IsAutoUpdate { get; set; }
        public string FlowServerPath { get; set; }
        public Dictionary<string, int> ResponseMapping { get; set; }

        public static FlowHomeGenerateLicenseRequestVer1 GetArchiveVersion(BcJObject jObject)
        {
            if (jObject.BcVersion() == 1)
            {
                return BcSerializer.DeserializeArchive<FlowHomeGenerateLicenseRequestVer1>(jObject);
            }

            // Versions other than 1 throw with the stored type and version in the message.
            throw new SerializationException(String.Format("Object {0} in version {1}", jObject.BcType(), jObject.BcVersion()));
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            throw new NotImplementedException();
        }
    }
}
