/*
 * Describes the plugin to the portal under the code ExternalCall. Install returns null instead of
 * a list of errors. The hooks for translations, id remapping, workflows, lists of values,
 * configuration and validation return empty dictionaries, lists or strings, or do nothing.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall
{
    public class ExternalCallPluginPackage : IPluginPackage
    {
        public string Code { get { return "ExternalCall"; } }

        public string Description { get { return "External Call"; } }

        public IList<IError> Install()
        {
            // Null, not an empty list, is what installing reports.
            return null;
        }

        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int portletId)
        {
            return new Dictionary<string, string>();
        }

        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }

        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings) { }

        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings) { }

        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            return new Dictionary<Guid, Workflow>();
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary) { }

        /// <summary>
        /// An empty string stands for the configuration of a new portlet.
        /// </summary>
        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        public void ValidateModel(int id) {}
    }
}
