/*
 * Contract for extracting the list-of-values codes, workflows and connectors that a plugin
 * configuration refers to, for example so they can be exported with it.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.DAL;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins.Common.Connectors;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Plugins.Interfaces
{
    public interface IExtractable
    {
        IEnumerable<Guid> GetAssociatedListOfValuesCodes(IPluginConfiguration configuration);
        IEnumerable<string> GetAssociatedWorkflows(IPluginConfiguration configuration);
        IEnumerable<string> GetAssociatedConnectors(IPluginConfiguration configuration);
        /// <summary>
        /// Takes no configuration, so the answer depends only on the plugin.
        /// </summary>
        bool HasListOfValues();
    }
}
