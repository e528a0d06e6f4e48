/*
 * Reference to one workflow by Guid Id, with its name, user-workflow flag and input table; Id is
 * serialized through a custom Newtonsoft converter.
 */
using Newtonsoft.Json;
using System;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter.NewtonsoftJsonConverters;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class Workflow
    {
        [JsonConverter(typeof(NullToDefaultConverter<Guid>))]
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool IsUserWorkflow { get; set; }

        public string InputTable { get; set; }
    }
}
