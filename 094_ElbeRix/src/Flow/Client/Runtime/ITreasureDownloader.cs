using System;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// The implementor is responsible for retrieving the actual treasure from the database - from the DB for example or a service depending on implementation. It could be
    /// that the implementation makes a service call but then persist it into the database.
    /// </summary>
    public interface ITreasureDownloader
    {
        /// <summary>
        /// A null processIdentity means the treasure is not tied to a process. The result is
        /// written into the supplied vault.
        /// </summary>
        void DownloadTreasure(Guid treasureId, Guid? processIdentity, LocalVault vault);
    }
}
