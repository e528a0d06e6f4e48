/*
 * Describes one custom workflow entry: its code, the workflow it runs, a display name, an
 * always-enabled flag, two compared values, a function code and a position.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.OldPortalModels.Common;

public class CustomWorkflow
{
    public Guid Code { get; set; }
    public Workflow CustomFlow { get; set; }
    public string DisplayName { get; set; }
    public bool AlwaysEnabled { get; set; }
    public string LeftValue { get; set; }
    public string RightValue { get; set; }
    public string Func { get; set; }
    public int Position { get; set; }
    public CustomWorkflow()
    {
    }
}
