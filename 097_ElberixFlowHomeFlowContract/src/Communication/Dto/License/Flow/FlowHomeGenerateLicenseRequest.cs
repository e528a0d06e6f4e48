/*
 * Version 2 request carrying the signed license and usage file data as strings, plus a ServerTime
 * value, the Flow version and the server path. Older payloads are mapped by
 * FlowHomeGenerateLicenseRequestSerializationExtension.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeGenerateLicenseRequest : FlowHomeRequest
    {
        public string LicenseFileSignedData { get; set; }

        public string UsageFileSignedData { get; set; }

        public DateTime ServerTime { get; set; }

        public string FlowVersion { get; set; }

        /// <summary>
        /// Nullable, so null keeps "not stated" apart from an explicit false.
        /// </summary>
        public bool? IsAutoUpdate { get; set; }

        public string FlowServerPath { get; set; }

        public FlowHomeGenerateLicenseRequest() => Version = 2;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => 
            FlowHomeGenerateLicenseRequestSerializationExtension.MapFromPreviousVersion(this, jObject);
    }
}
