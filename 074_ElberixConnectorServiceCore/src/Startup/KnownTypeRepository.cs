using System;
using System.Collections.Generic;
using Elberix.Connector.ApiConnector.Shared.Misc.Requests;
using Elberix.Connector.ApiConnector.Shared.Misc.Responses;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Runtime;

namespace Elberix.Connector.Service.Core.Startup
{
    /// <summary>
    /// Repository for known types used in the application.
    /// </summary>
    public class KnownTypeRepository : IKnownTypeRepository
    {
        /// <summary>
        /// Gets the known types (these are often returned by api's).
        /// </summary>
        public IEnumerable<Type> KnownTypes
        {
            // An iterator: the sequence is rebuilt lazily on every enumeration, so each caller
            // gets the same three types in this fixed order.
            get
            {
                yield return typeof(GetConnectorServiceInformationRequest);
                yield return typeof(GetConnectorServiceInformationResponse);
                // Method metadata is listed alongside the request and response types so it is
                // recognised when method descriptions are exchanged.
                yield return typeof(AssemblyMethodMetadata);
            }
        }
    }
}
