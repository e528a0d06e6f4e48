/*
 * Version 1 reply holding a ServerUrl string; because it derives from FlowHomeRequest, it also
 * inherits a ResponseMapping.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode
{
    public class FlowHomeServerAddressResponse : FlowHomeRequest
    {
        public string ServerUrl { get; set; }

        public FlowHomeServerAddressResponse() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
