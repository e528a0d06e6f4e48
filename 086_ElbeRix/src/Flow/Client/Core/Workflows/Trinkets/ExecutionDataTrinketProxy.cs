/*
 * Resolves to a record set of public values taken from other stored executions of one workflow.
 * ResolveAsync ignores both arguments. It loads the saved session through the client service and
 * fetches that session's execution infos. It keeps the executions that match WorkflowPath, are not
 * ExcludedExecutionGuid, have public values, and are running or have deferred or faulted tasks,
 * and turns each one into a row over ExpectedFields.
 */
using Cirrious.CrossCore;
using ElbeRix.Flow.Client.Core.Services;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common;
using ElbeRix.Workflow;
using ElbeRix.Workflow.Trinkets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Core.Workflows.Trinkets
{
  public class ExecutionDataTrinketProxy : TrinketProxy
  {
    public Guid ExcludedExecutionGuid { get; set; }
    public string WorkflowPath { get; set; }
    public List<string> ExpectedFields { get; set; }

    public override async Task<Trinket> ResolveAsync(IReadOnlyDictionary<string, TrinketProxy> trinkets, IWorkflowTaskScheduler workflowTaskScheduler)
    {
      // The cast requires the registered IFlowClientService to be a FlowClientService; any other
      // implementation throws InvalidCastException.
      FlowClientService clientService = (FlowClientService)Mvx.Resolve<IFlowClientService>();

      var stateInfo = await clientService.GetSavedState();

      Session session = stateInfo.Item1;


      var executionInfos = await clientService.GetExecutionsInfos(session);


      // Every expected field gets a cell, and a missing field gets an empty string: fields A and B
      // with values {A: "1"} give A "1" and B "". Duplicate field names make ToDictionary throw.
      var executionDataList = executionInfos
        .Where(e => e.WorkflowInfo.Path == WorkflowPath && e.Guid != ExcludedExecutionGuid && e.PublicValues != null &&
              (e.Status == ExecutionInfo.ExecutionStatus.Running ||
               e.TasksStatus == ExecutionInfo.TaskStatus.Deffered ||
               e.TasksStatus == ExecutionInfo.TaskStatus.Faulted))
        .ToArray()
        .Select(e => e.PublicValues)
        .Select(d =>
                        ExpectedFields.ToDictionary(f => f, f => d.ContainsKey(f) ? (Trinket)new StringTrinket(d[f]) : new StringTrinket(""))
                );

      return new RecordSetTrinket(new RecordSetContract(ExpectedFields), new RecordSetTrinket.SerializableRecordSetTrinketProvider(executionDataList.ToList(), ExpectedFields));
    }
  }
}
