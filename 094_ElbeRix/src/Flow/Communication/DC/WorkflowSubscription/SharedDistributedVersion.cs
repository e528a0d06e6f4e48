/*
 * Describes a distributed version by its identifier, server object identifier, comment, time,
 * origin version number and whether its data is saved on disc.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowSubscription
{
  public class SharedDistributedVersion
  {
    public Guid VersionIdentifier { get; set; }
    public Guid ServerObjectIdentifier { get; set; }
    public string Comment { get; set; }
    public DateTime When { get; set; }
    public int OriginVersionNumber { get; set; }
    public bool VersionDataSavedOnDisc { get; set; }
  }
}
