/*
 * Display models for a workflow page: a workflow summary with its version rows, with dates and
 * times held as preformatted strings.
 */
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Workflows.UI.Pages;

public class MachineWorkflow
{
  public string Name { get; init; }
  public string PublishedDate { get; init; }
  public int TotalVersionCount { get; init; }

  /// <summary>
  /// This is get-only, so versions are added to the list rather than assigned. TotalVersionCount is
  /// set separately and is not computed from this list.
  /// </summary>
  public List<MachineWorkflowVersion> Versions { get; } = new();
}

public class MachineWorkflowVersion
{
  public string VersionIdentifier { get; set; }
  public bool IsActiveVersion { get; init; }
  public string CommitMessage { get; init; }
  public string CheckInTime { get; init; }
  public string CheckInUser { get; init; }
  public int VersionNumber { get; init; }
}
