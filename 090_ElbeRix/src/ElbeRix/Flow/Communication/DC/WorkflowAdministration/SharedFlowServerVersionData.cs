/*
 * Data string of one version, with its direct dependencies (null unless set), all version
 * dependencies, and errors.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedFlowServerVersionData
  {
    public Guid VersionIdentifier { get; set; }
    public string Data { get; set; }
    public List<Guid> DirectDependenciesOrNull { get; set; }
    public List<Guid> VersionDependencies { get; set; }
    public ServerObjectVersionError Errors { get; set; }
  }
}
