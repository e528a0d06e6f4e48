/*
 * Stores preferences under string ids; callers write through a stream callback and read a stream
 * back.
 */
using System;
using System.IO;

namespace ElbeRix.Flow.Client.SharedWebComponents.Persistence
{
    public interface IPreferencesStorage
    {
        void WritePreference(String id, Action<Stream> writer);

        Stream ReadPreference(String id);

        bool HasPreference(String id);
    }
}
