/*
 * Checks a set of export containers before import and reports what the caller still has to supply.
 * The version is checked first, then the element type, and either failure returns at once. After
 * that, the connector and workflow lists sent by the caller decide whether connectors, workflows
 * or both must be mapped, given what the containers carry. Workflow lists are pre-filled with a
 * match by name against the existing workflows from workflowService. Every result is an
 * ImportViewModel with Imported false and a FaultReason, sent with HTTP 200, or null when nothing
 * needs mapping.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.Workflow;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using NServiceKit.Common.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ElbeRix.Portal.Web.Services.ImportExport
{
    using ElbeRix.Portal.DTO.ImportExport;
    
    [NcAuthorize]
    public class ImportExportValidateStackService : BaseService
    {
        /// <summary>
        /// Supplies the existing workflow names, with their ids, that imported workflows are
        /// matched against.
        /// </summary>
        private readonly IWorkflowService workflowService;
        /// <summary>
        /// Decides whether each container's version shares a compatible major version with this
        /// system.
        /// </summary>
        private readonly IVersionService versionService;

        /// <summary>
        /// Both services are required and throw ArgumentNullException when null; cacheDataProvider
        /// goes to the base class.
        /// </summary>
        public ImportExportValidateStackService(
            ICacheDataProvider cacheDataProvider,
            IVersionService versionService,
            IWorkflowService workflowService) : base(cacheDataProvider)
        {
            this.workflowService = workflowService ?? throw new ArgumentNullException(nameof(workflowService));
            this.versionService = versionService ?? throw new ArgumentNullException(nameof(versionService));
        }

        /// <summary>
        /// Runs in this order: version check, type check, then MapAll, MapConnectors and
        /// MapWorkflows, where the first branch that applies returns. Example: connectors and
        /// workflows empty, containers holding connectors A, B, A and some workflows gives MapAll
        /// with Connectors [A, B].
        /// </summary>
        public HttpResult Validate<T>(
            IReadOnlyCollection<ExportContainerDto<T>> exports, 
            IReadOnlyCollection<ConnectorImportDto> connectors,
            IReadOnlyCollection<WorkflowImportDto> workflows,
            ExportElement type) where T : class, new()
        {
            // Nothing in this method sets Imported to true, so every non-null response reports a
            // fault or a mapping request.
            ImportViewModel result = new ImportViewModel { Imported = false };

            // Version.Parse throws on a null or badly formed version string, so a malformed
            // container fails the request instead of giving IncorrectVersion. An empty exports
            // collection passes both checks.
            if (exports.Any(exportContainerDto => !versionService.MajorVersionsCompatible(Version.Parse(exportContainerDto.Version))))
            {
                result.FaultReason = ImportFaultReason.IncorrectVersion;
                return new HttpResult(result, HttpStatusCode.OK);
            }

            // One container of a different ExportElement than the requested type is enough to
            // reject the whole set.
            if (exports.Any(exportContainerDto => !exportContainerDto.Type.Equals(type)))
            {
                result.FaultReason = ImportFaultReason.IncorrectType;
                return new HttpResult(result, HttpStatusCode.OK);
            }

            //Check existance of connectors
            if (connectors.Count == 0)
            {
                //Check existance of connectors
                if (exports.Any(x => x.GetConnectors().Count > 0) && workflows.Count == 0)
                {
                    //Check existance of workflows
                    if (exports.Any(x => x.GetWorkflows().Count > 0))
                    {
                        // Connectors are de-duplicated by Name across all containers, and the
                        // first occurrence wins. NewName defaults to the old name on the DTO taken
                        // from the container, which is changed in place.
                        List<ConnectorImportDto> conns = new List<ConnectorImportDto>();
                        //Get all distinct connectors
                        foreach (ExportContainerDto<T> dto in exports)
                        {
                            foreach (ConnectorImportDto conn in dto.GetConnectors())
                            {
                                if (!conns.Exists(x => x.Name == conn.Name))
                                {
                                    conn.NewName = conn.Name;
                                    conns.Add(conn);
                                }
                            }
                        }
                        result.Connectors = conns.OrderBy(x => x.Name).ToList();

                        // In this branch workflows are de-duplicated by OldWorkflow.WorkflowId.
                        // Entries whose id is Guid.Empty are dropped.
                        List<WorkflowImportDto> wrfs = new List<WorkflowImportDto>();
                        //Get all distinct workflows
                        foreach (ExportContainerDto<T> dto in exports)
                        {
                            foreach (WorkflowImportDto wrf in dto.GetWorkflows())
                            {
                                if(wrf.OldWorkflow.WorkflowId != Guid.Empty)
                                {
                                    if (!wrfs.Exists(x => x.OldWorkflow.WorkflowId == wrf.OldWorkflow.WorkflowId))
                                    {
                                        wrfs.Add(wrf);
                                    }                                    
                                }                                
                            }
                        }
                        
                        // Maps each existing workflow name to its id as a string. Guid.Parse below
                        // throws if a value is not in GUID format.
                        Dictionary<String, String> namesMap = workflowService.GetWorkflowNames(SittingKey, User, Language);

                        foreach (WorkflowImportDto workflow in wrfs)
                        {
                            // Only workflows with a non-empty old name are looked up. A name found
                            // in the map pre-fills NewWorkflow with that name and the existing id,
                            // and an unmatched workflow keeps its NewWorkflow unchanged.
                            if (!String.IsNullOrEmpty(workflow.OldWorkflow.Name))
                            {
                                if (namesMap.ContainsKey(workflow.OldWorkflow.Name))
                                {
                                    workflow.NewWorkflow.Name = workflow.OldWorkflow.Name;
                                    workflow.NewWorkflow.WorkflowId = Guid.Parse(namesMap[workflow.OldWorkflow.Name]);
                                }
                            }
                        }

                        // Sorting by the new name first groups the pre-matched workflows, and the
                        // old name orders the rest.
                        result.Workflows = wrfs.OrderBy(x => x.NewWorkflow.Name).ThenBy(x => x.OldWorkflow.Name).ToList();
                        result.FaultReason = ImportFaultReason.MapAll;

                        return new HttpResult(result, HttpStatusCode.OK);
                    }
                }
            }
            
            // Reached when the caller sent connectors, or no container has connectors, or the
            // caller sent workflows, or no container has workflows. If connectors are still empty
            // but some container has them, only connector mapping is requested.
            if (connectors.Count == 0)
            {
                //Check existance of connectors
                if (exports.Any(x => x.GetConnectors().Count > 0))
                {
                    List<ConnectorImportDto> conns = new List<ConnectorImportDto>();
                    //Get all distinct connectors
                    foreach (ExportContainerDto<T> dto in exports)
                    {
                        foreach (ConnectorImportDto conn in dto.GetConnectors())
                        {
                            if (!conns.Exists(x => x.Name == conn.Name))
                            {
                                conn.NewName = conn.Name;
                                conns.Add(conn);
                            }
                        }
                    }
                    // Workflows stay unset on this response, even when containers carry workflows.
                    result.FaultReason = ImportFaultReason.MapConnectors;
                    result.Connectors = conns.OrderBy(x => x.Name).ToList();

                    return new HttpResult(result, HttpStatusCode.OK);
                }
            }

            // Reached only when connectors were supplied or no container has any. When no
            // container has workflows either, the method falls through and returns null.
            if (workflows.Count == 0)
            {
                if (exports.Any(x => x.GetWorkflows().Count > 0))
                {
                    List<WorkflowImportDto> wrfs = new List<WorkflowImportDto>();
                    //Get all distinct workflows
                    foreach (ExportContainerDto<T> dto in exports)
                    {
                        foreach (WorkflowImportDto wrf in dto.GetWorkflows())
                        {
                            // Unlike the MapAll branch, this one de-duplicates by OldWorkflow.Name
                            // and keeps empty ids, so two workflows with the same name become the
                            // first one.
                            if (!wrfs.Exists(x => x.OldWorkflow.Name == wrf.OldWorkflow.Name))
                            {
                                wrfs.Add(wrf);
                            }
                        }
                    }
                    // The fault reason is set before the name lookup. If the lookup or Guid.Parse
                    // throws, this result is never returned.
                    result.FaultReason = ImportFaultReason.MapWorkflows;

                    Dictionary<String, String> namesMap = workflowService.GetWorkflowNames(SittingKey, User, Language);

                    foreach (WorkflowImportDto workflow in wrfs)
                    {
                        if (!String.IsNullOrEmpty(workflow.OldWorkflow.Name))
                        {
                            if (namesMap.ContainsKey(workflow.OldWorkflow.Name))
                            {
                                workflow.NewWorkflow.Name = workflow.OldWorkflow.Name;
                                workflow.NewWorkflow.WorkflowId = Guid.Parse(namesMap[workflow.OldWorkflow.Name]);
                            }
                        }
                    }

                    result.Workflows = wrfs.OrderBy(x => x.NewWorkflow.Name).ThenBy(x => x.OldWorkflow.Name).ToList();
                    return new HttpResult(result, HttpStatusCode.OK);
                }
            }
            //Lov never need a connector OR no connectors in export files
            return null;
        }
    }
}
