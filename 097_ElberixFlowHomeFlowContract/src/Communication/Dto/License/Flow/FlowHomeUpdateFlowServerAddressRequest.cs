/*
 * Version 1 request pairing a license key with a Flow server address; the class is marked
 * Obsolete, so any use of it raises a compiler warning.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    [Obsolete("Not used from Flow 6.14.")]
    public class FlowHomeUpdateFlowServerAddressRequest : FlowHomeRequest
    {
        public string LicenseKey { get; set; }

        public string FlowServerAddress { get; set; }

        public FlowHomeUpdateFlowServerAddressRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
