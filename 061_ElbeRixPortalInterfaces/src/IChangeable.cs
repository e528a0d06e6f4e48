/*
 * Lets a portlet report the workflows and value lists it uses, then rewrite its workflow, query,
 * object and portlet ids from old-to-new mappings. Workflow here is the type in this namespace,
 * not Configuration.Workflow.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    public interface IChangeable
    {
        IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id);

        void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings);

        IReadOnlyList<string> GetAssociatedListOfValues(int id);

        IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId);

        void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings);

        void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary);
    }
}
