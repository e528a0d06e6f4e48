/*
 * Reads treasure data by Guid as a stream and writes it through a stream callback.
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
