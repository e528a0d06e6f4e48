/*
 * One version of a server object: identities of the version, its source and the object, plus
 * number, data identifier, check-in time and user, active flag, state, messages, dependencies,
 * metadata and errors.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedFlowServerObjectVersion
  {
    public SharedFlowServerObjectVersion()
    {
      // VersionDependencies and VersionMetaData start empty, while DirectDependenciesOrNull stays
      // null until it is set.
      VersionDependencies = new List<Guid>();
      VersionMetaData = new Dictionary<string, string>();
    }
    public Guid VersionIdentifier { get; set; }
    public Guid SourceVersionIdentityOrEmpty { get; set; }
    public Guid ServerObjectIdentifier { get; set; }

    public int VersionNumber { get; set; }
    public string DataIdentifier { get; set; }
    public DateTime CheckInTime { get; set; }
    public string CheckInUser { get; set; }
    public bool IsActiveVersion { get; set; }
    
    public ServerObjectVersionState State { get; set; }

    public string CommittMessageOrNull { get; set; }
    public string PublishMessageOrNull { get; set; }

    public List<Guid> DirectDependenciesOrNull { get; set; }
    public List<Guid> VersionDependencies { get; set; }

    public Dictionary<string, string> VersionMetaData { get; set; }

    public ServerObjectVersionError Errors { get; set; }
  }
}
