/*
 * Version 1 request that names an existing demo license key as a string; like every
 * FlowHomeRequest, it also carries the inherited ResponseMapping.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskDemoLicenseExtensionRequest : FlowHomeRequest
    {
        public string DemoLicenseKey { get; set; }

        public FlowHomeAskDemoLicenseExtensionRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
