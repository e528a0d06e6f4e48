/*
 * Version 1 request whose only field of its own is a PineCode string, alongside the
 * ResponseMapping inherited from FlowHomeRequest.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode
{
    public class FlowHomeServerAddressRequest : FlowHomeRequest
    {
        public string PineCode { get; set; }

        public FlowHomeServerAddressRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
