/*
 * Downloads one treasure into a local vault, with an optional process identity.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface ITreasureDownloader
    {
        Task DownloadTreasure(Guid treasureId, Guid? processIdentity, LocalVault vault);
    }
}
