/*
 * Marks an entry with a settable Guid used as its storage identifier.
 */
using System;

namespace ElbeRix.Framework.Storage
{
    public interface IStorableEntry
    {
        Guid StorageIdentifier { get; set; }
    }
}
