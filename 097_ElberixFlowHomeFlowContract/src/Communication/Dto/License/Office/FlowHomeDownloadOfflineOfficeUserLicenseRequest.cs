/*
 * Version 1 request that carries a download request as a JSON string rather than as a typed
 * object; this class does not parse or check that text.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeDownloadOfflineOfficeUserLicenseRequest : FlowHomeRequest
    {
        public string FlowHomeDownloadOfficeUserLicenseRequestJson { get; set; }

        public FlowHomeDownloadOfflineOfficeUserLicenseRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
