/*
 * Portal-facing workflow description: name, input table name, sitting key, server object type,
 * template, input variables as a tree of models, and output variable name.
 */
using System;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
  public class SharedPortalWorkflow
  {
    public string Name { get; set; }
    
    public string InputTableName { get; set; }

    public Guid SittingKey { get; set; }
    public ServerObjectType WorkflowType { get; set; }

    public SharedPortalWorkflowTemplate WorkflowTemplate { get; set; }

    public IEnumerable<SharedPortalInputVariableModel> InputVariables { get; set; }

    public string OutputVariable { get; set; }
  }
}
