/*
 * Holds a list of exported portal items of one level (portlet, container, tab or portal) and
 * extracts the connectors and workflows an import must map. Each item is an ExportDto wrapping
 * that level's data plus tagged content entries; levels nest as portal, tab, section, portlet
 * container, portlet. Both getters build a throwaway T only to choose, by its runtime type, how
 * deep to descend, then reach every portlet. Connectors come from portlet queries; workflows come
 * from a portlet's Workflows list and its Workflow and Lov content JSON.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal.Dto.ImportExport
{
    /// <summary>
    /// T needs a public parameterless constructor because both getters call new T() to switch on
    /// its type.
    /// </summary>
    public class ExportContainerDto<T> where T : class, new()
    {
        public IList<ExportDto<T>> Export { get; set; }

        public ExportElement Type { get; set; }

        public string Version { get; set; }

        public ExportContainerDto()
        {
            Export = new List<ExportDto<T>>();
        }

        /// <summary>
        /// Returns one ConnectorImportDto per distinct ConnectorName, in first-seen order, with
        /// only Name set; matching uses Exists, so each query scans the list built so far.
        /// </summary>
        public List<ConnectorImportDto> GetConnectors()
        {
            var toReturn = new List<ConnectorImportDto>();

            // The instance serves only as a type tag; for SectionExportDto or any other unlisted T
            // no case matches and the result is empty.
            T t = new T();
            switch (t)
            {
                case PortletExportDto _:
                    ((IList<ExportDto<PortletExportDto>>)Export)?.ToList().ForEach(v => v.Data.Queries.ToList().ForEach(q => { if(!toReturn.Exists(x=>x.Name == q.ConnectorName)) { toReturn.Add(new ConnectorImportDto { Name = q.ConnectorName }); } }));
                    break;
                case PortletContainerExportDto _:
                    ((IList<ExportDto<PortletContainerExportDto>>)Export)?.ToList().ForEach(p => p.Data.Children.ToList().ForEach(v => v.Data.Queries.ToList().ForEach(q => { if(!toReturn.Exists(x=>x.Name == q.ConnectorName)) { toReturn.Add(new ConnectorImportDto { Name = q.ConnectorName }); } })));
                    break;
                case TabExportDto _:
                    ((IList<ExportDto<TabExportDto>>)Export)?.ToList().ForEach(p => p.Data.Children.ToList().ForEach(s => s.Data.Children.ToList().ForEach(v => v.Data.Children.ToList().ForEach(q => q.Data.Queries.ToList().ForEach(r => { if(!toReturn.Exists(x=>x.Name == r.ConnectorName)) { toReturn.Add(new ConnectorImportDto { Name = r.ConnectorName }); } })))));
                    break;
            }

            switch (t)
            {
                // Portal adds one level above tabs; since T is one type, at most one case across
                // both switches runs.
                case PortalExportDto _:
                    ((IList<ExportDto<PortalExportDto>>)Export)?.ToList().ForEach(p => p.Data.Children.ToList().ForEach(v => v.Data.Children.ToList().ForEach(y => y.Data.Children.ToList().ForEach(e => e.Data.Children.ToList().ForEach(q => q.Data.Queries.ToList().ForEach(r => { if (!toReturn.Exists(x => x.Name == r.ConnectorName)){ toReturn.Add(new ConnectorImportDto { Name = r.ConnectorName }); } }))))));
                    break;
            }

            return toReturn;
        }

        /// <summary>
        /// Returns workflows referenced by every portlet reachable from Export, gathered by the
        /// private helper and then reduced.
        /// </summary>
        public List<WorkflowImportDto> GetWorkflows()
        {
            var toReturn = new List<WorkflowImportDto>();

            T t = new T();
            
            switch (t)
            {
                case PortletExportDto _:
                    ((IList<ExportDto<PortletExportDto>>)Export)?.ToList().ForEach(p => GetWorkflows(p, toReturn));
                    break;
                case PortletContainerExportDto _:
                    ((IList<ExportDto<PortletContainerExportDto>>)Export)?.ToList().ForEach(p => p.Data.Children.ToList().ForEach(v => GetWorkflows(v, toReturn)));
                    break;
                case TabExportDto _:
                    ((IList<ExportDto<TabExportDto>>)Export)?.ToList().ForEach(p => p.Data.Children.ToList().ForEach(s => s.Data.Children.ToList().ForEach(v => v.Data.Children.ToList().ForEach(q => GetWorkflows(q, toReturn)))));
                    break;
            }

            switch (t)
            {
                case PortalExportDto _:
                    ((IList<ExportDto<PortalExportDto>>)Export)?.ToList().ForEach(p => p.Data.Children.ToList().ForEach(v => v.Data.Children.ToList().ForEach(y => y.Data.Children.ToList().ForEach(e => e.Data.Children.ToList().ForEach(q1 => GetWorkflows(q1, toReturn))))));
                    break;
            }

            // Keeps the first entry per WorkflowType, WorkflowId and Name. Example: id G in a
            // portlet's Workflows (type left at Datasource) and in its Workflow content with type
            // CRUD yields two entries, because the types differ.
            return toReturn.GroupBy(x => new { x.OldWorkflow.WorkflowType, x.OldWorkflow.WorkflowId, x.OldWorkflow.Name }).Select(x => x.First()).ToList();
        }

        /// <summary>
        /// Appends a portlet's workflows in three steps; the first step's duplicate check also sees
        /// entries added for earlier portlets by any step.
        /// </summary>
        private static void GetWorkflows(ExportDto<PortletExportDto> p, List<WorkflowImportDto> toReturn)
        {
            if (p.Data.Workflows != null)
            {
                foreach (var q1 in p.Data.Workflows)
                {
                    // An id already present is skipped, so the first-seen Name and OutputVariable
                    // win; WorkflowType stays at the default Datasource.
                    if (!toReturn.Exists(x => x.OldWorkflow.WorkflowId == q1.WorkflowId))
                    {
                        var workflowToAdd = new WorkflowImportDto();
                        workflowToAdd.OldWorkflow.WorkflowId = q1.WorkflowId;
                        workflowToAdd.OldWorkflow.Name = q1.Name;
                        workflowToAdd.OldWorkflow.OutputVariable = q1.OutputVariable;
                        toReturn.Add(workflowToAdd);
                    }
                }
            }
            // Content is read only when an entry with this tag has non-empty data; Single then
            // throws if more than one entry carries the tag.
            if (p.Contents != null && p.Contents.Any(x => x.ContentType == ContentType.Workflow && !string.IsNullOrEmpty(x.ContentData)))
            {
                // The JSON maps workflow Guid to WorkflowDto; these entries skip the duplicate
                // check and carry WorkflowType and NewWorkflow.RootElementName.
                toReturn.AddRange(Utf8Json.JsonSerializer.Deserialize<Dictionary<Guid, WorkflowDto>>(p.Contents.Single(x => x.ContentType == ContentType.Workflow).ContentData).Select(c => new WorkflowImportDto
                {
                    OldWorkflow =
                    {
                        WorkflowId = c.Key,
                        Name = c.Value.Name,
                        WorkflowType = c.Value.WorkflowType,
                    },
                    NewWorkflow =
                    {
                        RootElementName = c.Value.RootElementName
                    }
                }));
            }

            if (p.Contents != null && p.Contents.Any(x => x.ContentType == ContentType.Lov && !string.IsNullOrEmpty(x.ContentData)))
            {
                foreach (var lovDto in Utf8Json.JsonSerializer.Deserialize<List<LovExportDto>>(p.Contents.Single(x => x.ContentType == ContentType.Lov).ContentData))
                {
                    if (lovDto.Workflow != null)
                    {
                        toReturn.Add(new WorkflowImportDto
                        {
                            OldWorkflow =
                            {
                                WorkflowId = lovDto.Workflow.WorkflowId,
                                Name = lovDto.Workflow.Name,
                                OutputVariable = lovDto.Workflow.OutputVariable,
                            }
                        });
                    }
                }
            }
        }
    }
}
