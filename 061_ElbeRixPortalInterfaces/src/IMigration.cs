/*
 * Defines a migration step that reports its Version and applies itself through Execute.
 */
using System;

namespace ElbeRix.Portal.Interfaces
{
    public interface IMigration
    {
        Version MigrationVersion { get; }

        void Execute();
    }
}
