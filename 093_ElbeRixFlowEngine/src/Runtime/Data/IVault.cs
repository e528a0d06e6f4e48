/*
 * Reads treasure data as a Stream by Guid, and writes it through a callback that is given a
 * Stream.
 */
using System;
using System.IO;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public interface IVault
    {
        Stream ReadTreasureData(Guid id);
        void WriteTreasureData(Guid id, Action<Stream> writer);
    }
}
