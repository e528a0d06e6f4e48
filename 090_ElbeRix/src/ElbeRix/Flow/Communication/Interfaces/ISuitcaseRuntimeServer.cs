/*
 * Declares the suitcase calls: listing suitcases, packing one into an instance, and downloading a
 * treasure from an instance through a stream writer. TToken is contravariant, and the interface
 * itself does not extend IFlowServerGateway.
 */
using ElbeRix.Flow.Communication.DC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface ISuitcaseRuntimeServer<in TToken>
    {
        Task<FlowServerResponse<IEnumerable<SharedSuitcase>>> GetSuitcases(TToken session);
        Task<FlowServerResponse<SharedSuitcaseInstance>> PackSuitcaseAsync(
            TToken session,
            Guid suitcaseIdentifier,
            IEnumerable<DC.Authentication.SharedExternalCredential> externalCredentials,
            IEnumerable<DC.Authentication.SharedConnectorAuthenticationInfo> connectorAuthenticationInfo,
            bool allowSQLiteTables,
            string accessToken);
        /// <summary>
        /// A suitcase treasure needs three ids: suitcase, suitcase instance and treasure. Its bytes
        /// go to the writer callback rather than the returned SharedTreasure.
        /// </summary>
        Task<FlowServerResponse<SharedTreasure>> GetSuitcaseTreasure(TToken session, Guid suitcaseId, Guid suitcaseInstanceId, Guid treasureId, Func<Stream, Task> writer);
    }
}
