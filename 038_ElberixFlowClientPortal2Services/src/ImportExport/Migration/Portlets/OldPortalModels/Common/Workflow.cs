/*
 * Identifies a workflow by id and name, and flags whether it is a machine workflow.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;

public class Workflow
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool IsMachineWorkflow { get; set; }
}
