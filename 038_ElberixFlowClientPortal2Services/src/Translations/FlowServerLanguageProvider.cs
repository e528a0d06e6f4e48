using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Server.Communication;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.Translations
{
    /// <summary>
    /// Provides language by communicating with flow server.
    /// </summary>
    public class FlowServerLanguageProvider : IFlowServerLanguageProvider
    {
        /// <summary>
        /// The flow server rest client
        /// </summary>
        private readonly IFlowServerRestClient flowServerRestClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowServerLanguageProvider" /> class.
        /// </summary>
        /// <param name="flowServerRestClient">The flow server rest client.</param>
        /// <exception cref="System.ArgumentNullException">flowServerRestClient</exception>
        public FlowServerLanguageProvider(IFlowServerRestClient flowServerRestClient)
        {
            this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
        }

        /// <summary>
        /// Gets languages.
        /// </summary>
        /// <returns>Languages.</returns>
        public IEnumerable<string> Get()
        {
            // This call is synchronous and runs on every call, with no caching. A reply without a
            // language list makes the Select throw. ToList copies the codes into a new list, so
            // callers do not re-enumerate the server reply.
            return this.flowServerRestClient.ExecuteGet<SharedServerInfo>("GetServerInfo")
                .Languages.Select(x => x.Code)
                .ToList();
        }
    }
}
