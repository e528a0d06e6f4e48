/*
 * Carries one version's identifier, its data as a string, the identifiers of versions it depends
 * on, and its errors.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedFlowServerVersionData
  {
    public Guid VersionIdentifier { get; set; }
    public string Data { get; set; }
    public List<Guid> VersionDependencies { get; set; }
    public ServerObjectVersionError Errors { get; set; }
  }
}
