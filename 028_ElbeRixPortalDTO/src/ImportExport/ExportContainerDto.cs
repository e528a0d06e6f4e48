/*
 * Wraps a list of exported elements of one type T, with the export kind and provider version, and
 * derives from it the connectors and workflows an import must map. GetConnectors and GetWorkflows
 * follow one pattern. Each builds a throwaway T only to test which export level T is, casts Export
 * to the matching concrete list type, then walks down the fixed hierarchy of portal, tab, section,
 * container and portlet. Connectors come from each portlet's queries. Workflows come from the
 * portlet's own workflow list and from its Workflow and Lov content entries, and are de-duplicated
 * before returning.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.DTO.ImportExport
{
    /// <summary>
    /// Used for exporting portal data, plugins or universe data.
    /// </summary>
    /// <typeparam name="T">Portal, Plugin, Universe objects</typeparam>
    public class ExportContainerDto<T> where T: class, new()
    {
        /// <summary>
        /// Initializes a new instance of the ExportContainerDto class
        /// </summary>
        public ExportContainerDto()
        {
            // Export starts as an empty list, so callers can add to it at once. A setter can still
            // replace it with null, which the as-casts in both getters turn into an empty result.
            Export = new List<ExportDto<T>>();
        }

        /// <summary>
        /// Data being exported
        /// </summary>
        public IList<ExportDto<T>> Export { get; set; }

        /// <summary>
        /// Type of export. Defines what is exported.
        /// </summary>
        public ExportElement Type { get; set; }

        /// <summary>
        /// Version of the export provider release (Portal, DM)
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets the connectors.
        /// </summary>
        /// <returns></returns>
        public List<ConnectorImportDto> GetConnectors()
        {
            List<ConnectorImportDto> toReturn = new List<ConnectorImportDto>();
            // The new T() instance is used only for its runtime type in the is-checks below, which
            // is why T carries the new() constraint.
            T instance = new T();
            if (instance is PortletExportDto)
            {
                // The as-cast works only when the list in Export really has this element type.
                // Generic lists are invariant, so a T that merely derives from PortletExportDto
                // passes the is-check but gets null here, and the branch yields nothing.
                IList<ExportDto<PortletExportDto>> export = this.Export as IList<ExportDto<PortletExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<PortletExportDto> p in export)
                    {
                        // Queries are iterated without a null check, and on deeper levels so are
                        // each Data and Children list. Every level on the path must be populated,
                        // or a NullReferenceException follows.
                        foreach (QueryExportDto q in p.Data.Queries)
                        {
                            // Connectors are de-duplicated by exact Name with a linear search,
                            // keeping first-seen order: queries on connectors A, B, A give [A, B].
                            // Queries with a null ConnectorName collapse into one entry with a
                            // null Name.
                            if (!toReturn.Exists(x => x.Name == q.ConnectorName))
                            {
                                toReturn.Add(new ConnectorImportDto { Name = q.ConnectorName });
                            }
                        }
                    }
                }
            }
            else if (instance is PortletContainerExportDto)
            {
                IList<ExportDto<PortletContainerExportDto>> export =
                    this.Export as IList<ExportDto<PortletContainerExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<PortletContainerExportDto> pc in export)
                    {
                        foreach (ExportDto<PortletExportDto> p in pc.Data.Children)
                        {
                            foreach (QueryExportDto q in p.Data.Queries)
                            {
                                if (!toReturn.Exists(x => x.Name == q.ConnectorName))
                                {
                                    toReturn.Add(new ConnectorImportDto { Name = q.ConnectorName });
                                }
                            }
                        }
                    }
                }
            }
            else if (instance is TabExportDto)
            {
                IList<ExportDto<TabExportDto>> export =
                    this.Export as IList<ExportDto<TabExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<TabExportDto> t in export)
                    {
                        // Tab exports descend through tab, section, container and portlet before
                        // reaching the queries. The portal branch below adds one more level on
                        // top.
                        foreach (ExportDto<SectionExportDto> s in t.Data.Children)
                        {
                            foreach (ExportDto<PortletContainerExportDto> pc in s.Data.Children)
                            {
                                foreach (ExportDto<PortletExportDto> p in pc.Data.Children)
                                {
                                    foreach (QueryExportDto q in p.Data.Queries)
                                    {
                                        if (!toReturn.Exists(x => x.Name == q.ConnectorName))
                                        {
                                            toReturn.Add(new ConnectorImportDto { Name = q.ConnectorName });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // This check stands after the else-if chain instead of inside it. The export classes
            // shown are not related by inheritance, so a T matches at most one branch.
            if (instance is PortalExportDto)
            {
                IList<ExportDto<PortalExportDto>> export =
                    this.Export as IList<ExportDto<PortalExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<PortalExportDto> p in export)
                    {
                        foreach (ExportDto<TabExportDto> t in p.Data.Children)
                        {
                            foreach (ExportDto<SectionExportDto> s in t.Data.Children)
                            {
                                foreach (ExportDto<PortletContainerExportDto> pc in s.Data.Children)
                                {
                                    foreach (ExportDto<PortletExportDto> exp in pc.Data.Children)
                                    {
                                        foreach (QueryExportDto q in exp.Data.Queries)
                                        {
                                            if (!toReturn.Exists(x => x.Name == q.ConnectorName))
                                            {
                                                toReturn.Add(new ConnectorImportDto { Name = q.ConnectorName });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // An unrecognised T, or a null Export, returns an empty list rather than throwing.
            return toReturn;
        }

        /// <summary>
        /// Gets the workflows.
        /// </summary>
        /// <returns></returns>
        public List<WorkflowImportDto> GetWorkflows()
        {
            List<WorkflowImportDto> toReturn = new List<WorkflowImportDto>();
            T instance = new T();
            if (instance is PortletExportDto)
            {
                IList<ExportDto<PortletExportDto>> export = this.Export as IList<ExportDto<PortletExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<PortletExportDto> p in export)
                    {
                        GetWorkflows(p, toReturn);
                    }
                }
            }
            else if (instance is PortletContainerExportDto)
            {
                IList<ExportDto<PortletContainerExportDto>> export =
                    this.Export as IList<ExportDto<PortletContainerExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<PortletContainerExportDto> pc in export)
                    {
                        foreach (ExportDto<PortletExportDto> p in pc.Data.Children)
                        {
                            GetWorkflows(p, toReturn);
                        }
                    }
                }
            }
            else if (instance is TabExportDto)
            {
                IList<ExportDto<TabExportDto>> export =
                    this.Export as IList<ExportDto<TabExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<TabExportDto> t in export)
                    {
                        foreach (ExportDto<SectionExportDto> s in t.Data.Children)
                        {
                            foreach (ExportDto<PortletContainerExportDto> pc in s.Data.Children)
                            {
                                foreach (ExportDto<PortletExportDto> p in pc.Data.Children)
                                {
                                    GetWorkflows(p, toReturn);
                                }
                            }
                        }
                    }
                }
            }

            if (instance is PortalExportDto)
            {
                IList<ExportDto<PortalExportDto>> export =
                    this.Export as IList<ExportDto<PortalExportDto>>;
                if (export != null)
                {
                    foreach (ExportDto<PortalExportDto> p in export)
                    {
                        foreach (ExportDto<TabExportDto> t in p.Data.Children)
                        {
                            foreach (ExportDto<SectionExportDto> s in t.Data.Children)
                            {
                                foreach (ExportDto<PortletContainerExportDto> pc in s.Data.Children)
                                {
                                    foreach (ExportDto<PortletExportDto> exp in pc.Data.Children)
                                    {
                                        GetWorkflows(exp, toReturn);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Some helper paths add workflows without checking for duplicates. The result is
            // therefore grouped on OldWorkflow's WorkflowType, WorkflowId and Name, and the first
            // entry of each group is kept. Two LOVs pointing at the same workflow id and name end
            // up as one entry. An entry from a portlet's Workflows list leaves WorkflowType at its
            // initial value, so it stays separate from a content entry for the same id that
            // supplies a different type.
            return toReturn.GroupBy(x =>
                    new { x.OldWorkflow.WorkflowType, x.OldWorkflow.WorkflowId, x.OldWorkflow.Name }).Select(x => x.First())
                .ToList();
        }

        /// <summary>
        /// Adds the workflows one portlet refers to into the shared toReturn list, reading
        /// Data.Workflows, then the Workflow content entry, then the Lov content entry. Only the
        /// first source checks for existing ids.
        /// </summary>
        private static void GetWorkflows(ExportDto<PortletExportDto> p, List<WorkflowImportDto> toReturn)
        {
            if (p.Data.Workflows != null)
            {
                foreach (WorkflowExportDto q in p.Data.Workflows)
                {
                    // Compares WorkflowId only, against everything collected so far from earlier
                    // portlets too. A workflow seen before is skipped even if its name differs.
                    if (!toReturn.Exists(x => x.OldWorkflow.WorkflowId == q.WorkflowId))
                    {
                        // OldWorkflow = { ... } is a nested object initializer: it sets properties
                        // on the instance WorkflowImportDto already holds rather than creating
                        // one. That constructor must create OldWorkflow, and NewWorkflow used
                        // below, or this line throws.
                        WorkflowImportDto toAdd = (new WorkflowImportDto
                        {
                            OldWorkflow =
                                {
                                    WorkflowId = q.WorkflowId, Name = q.Name,
                                    OutputVariable = q.OutputVariable
                                }
                        });
                        toReturn.Add(toAdd);
                    }
                }
            }

            // Contents belongs to the ExportDto wrapper, not to the portlet Data, and is
            // null-checked separately for each content type.
            if (p.Contents != null)
            {
                // A portlet may carry at most one Workflow content entry. Any checks that one has
                // data, and Single then throws InvalidOperationException if two or more exist.
                if (p.Contents.Any(x => x.ContentType == "Workflow" && !string.IsNullOrEmpty(x.ContentData)))
                {
                    // The content is JSON for a dictionary keyed by workflow Guid. Each key
                    // becomes OldWorkflow.WorkflowId, and the value supplies the name, the type
                    // and the RootElementName set on NewWorkflow. These entries are appended
                    // without a duplicate check.
                    toReturn.AddRange(NServiceKit.Text.JsonSerializer
                        .DeserializeFromString<Dictionary<Guid, Interfaces.Workflow>>(
                            p.Contents.Single(x => x.ContentType == "Workflow").ContentData).Select(
                            c =>
                                new WorkflowImportDto
                                {
                                    OldWorkflow =
                                        {
                                            WorkflowId = c.Key,
                                            Name = c.Value.Name,
                                            WorkflowType = c.Value.WorkflowType
                                        },
                                    NewWorkflow = { RootElementName = c.Value.RootElementName }
                                }));
                }
            }

            if (p.Contents != null)
            {
                // The same rule applies as for Workflow content: at most one Lov entry, and it is
                // read only when it has data.
                if (p.Contents.Any(x => x.ContentType == "Lov" && !string.IsNullOrEmpty(x.ContentData)))
                {
                    // Lov content is a JSON list of LOV exports. Only LOVs whose Workflow is set
                    // contribute, again without a duplicate check, so the grouping in GetWorkflows
                    // merges repeats.
                    List<LovExportDto> lovs = NServiceKit.Text.JsonSerializer
                        .DeserializeFromString<List<LovExportDto>>(
                            p.Contents.Single(x => x.ContentType == "Lov").ContentData);
                    foreach (LovExportDto lov in lovs)
                    {
                        if (lov.Workflow != null)
                        {
                            toReturn.Add(new WorkflowImportDto {OldWorkflow = {
                                    WorkflowId = lov.Workflow.WorkflowId, Name = lov.Workflow.Name,
                                    OutputVariable = lov.Workflow.OutputVariable
                                }});
                        }
                    }
                }
            }
        }
    }
}
