/*
 * Demo license key request for an Azure installation, at Version 1. It inherits the company and
 * contact fields from the abstract demo key request and adds the Azure identifier.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskAzureDemoLicenseKeyRequest : FlowHomeAskDemoLicenseKeyRequest
    {
        public string AzureId { get; set; }

        public FlowHomeAskAzureDemoLicenseKeyRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
