/*
 * Opens treasures as streams, saves new ones through a stream-writing callback under a Guid, and
 * deletes original files by path.
 */
using System;
using System.IO;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface ITreasurer
    {
        Stream OpenTreasure(Treasure treasure);
        Treasure SaveTreasure(Action<Stream> writer, Guid id);
        void DeleteOriginalFile(string path);
    }
}
