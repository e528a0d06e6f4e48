/*
 * Version 1 request carrying a ServerAddress string, together with the ResponseMapping inherited
 * from FlowHomeRequest.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode
{
    public class FlowHomeServerPinRequest : FlowHomeRequest
    {
        public string ServerAddress { get; set; }

        public FlowHomeServerPinRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
