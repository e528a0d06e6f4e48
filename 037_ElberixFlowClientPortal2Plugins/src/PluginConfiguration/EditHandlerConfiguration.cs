/*
 * Edit settings: a Crud block, a quick-action workflow, a switch limiting edits to new rows, and
 * multi-select. The constructor creates both objects. It sets the quick action's Id to Guid.Empty,
 * the value a new Guid property already holds, so neither member starts null.
 */
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter.NewtonsoftJsonConverters;
using Newtonsoft.Json;
using System;

namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration
{
    public class EditHandlerConfiguration
    {
        // Crud
        public CrudConfiguration Crud { get; set; }

        // Quick Action
        public Workflow QuickAction { get; set; }

        // Editable properties
        public bool OnlyNewRowsEditable { get; set; }

        // Multi select
        public bool MultiSelect { get; set; }

        public EditHandlerConfiguration()
        {
            Crud = new CrudConfiguration();
            QuickAction = new Workflow { Id = Guid.Empty };
        }
    }
}
