/*
 * Demo license key request for an on-premise machine, at Version 1, adding domain, machine name
 * and motherboard identifier to the inherited contact fields.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskOnPremiseDemoLicenseKeyRequest : FlowHomeAskDemoLicenseKeyRequest
    {
        public string DomainName { get; set; }

        public string MachineName { get; set; }

        public string MotherBoardId { get; set; }

        public FlowHomeAskOnPremiseDemoLicenseKeyRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
