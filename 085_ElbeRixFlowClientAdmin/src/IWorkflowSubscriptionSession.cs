/*
 * Declares calls for distributed workflow versions: checking compatibility against an
 * NcAssemblyVersion, listing distributed versions, streaming a distribution update to a callback,
 * and loading and caching. Only the int and single-version lookups at the end are synchronous.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowSubscription;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Admin
{
  public interface IWorkflowSubscriptionSession
  {
    Task<bool?> CheckFlowVersionCompatibility(Guid objectIdentifier, NcAssemblyVersion version);

    Task<IEnumerable<SharedDistributedVersion>> GetDistributedVersions(Guid objectIdentifier, bool silent);

    Task<IEnumerable<SharedDistributedVersion>> TryGetDistributedVersions(Guid objectIdentifier, bool silent);

    /// <summary>
    /// The callback receives a Stream and returns a Task, so the caller reads the update
    /// asynchronously inside the callback.
    /// </summary>
    Task<bool?> GetDistributionUpdate(Guid versionIdentifier, Func<Stream, Task> contentCallback);

    Task GetDistributedVersionAndCacheObjects(Guid identifier, bool silent);

    /// <summary>
    /// Returns an int rather than a version object.
    /// </summary>
    int TryGetLatestSharedVersion(Guid identifier);

    SharedDistributedVersion TryGetDistributedVersion(Guid identifier, Guid version);
  }
}
