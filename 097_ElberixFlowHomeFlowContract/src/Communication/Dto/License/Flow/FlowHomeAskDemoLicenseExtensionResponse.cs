/*
 * Version 1 response with no fields of its own; it derives straight from BcObject, not from
 * FlowHomeRequest, so it has no ResponseMapping.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeAskDemoLicenseExtensionResponse : BcObject
    {
        public FlowHomeAskDemoLicenseExtensionResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
