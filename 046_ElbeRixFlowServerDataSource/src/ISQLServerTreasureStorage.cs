/*
 * Declares keyed entry storage: serialized strings are written and read back by Guid, and
 * string-keyed calls check, rename and delete entries, files and subsectors.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource
{
    public interface ISQLServerTreasureStorage
    {
        string ContainsEntry(Guid id);

        string ContainsEntry(string id);

        void DeleteAll();

        void DeleteEntry(string id);

        void DeleteEntryFile(string path);

        void DeleteSubsector(string id);

        string GetSerializedTreasureDataOrNull(Guid treasureId);

        void RenameEntry(string id, string newId);

        bool WriteEntry(Guid treasureId, string serializedTreasure);
    }
}
