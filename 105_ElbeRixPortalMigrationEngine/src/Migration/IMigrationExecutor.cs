/*
 * Defines a contract that pairs a parameterless Execute method with a SkipCommit flag.
 */
using ElbeRix.Portal.MigrationEngine.Migration.Migrations;
using ElbeRix.Portal.Interfaces;
using NHibernate;
using NHibernate.Transform;
using ElbeRix.Portal.MigrationEngine.Migration;

namespace ElbeRix.Portal.MigrationEngine.Migration
{
    public interface IMigrationExecutor
    {
        void Execute();

        /// <summary>
        /// This flag is write-only, so callers can set it but cannot read it back through this
        /// interface.
        /// </summary>
        bool SkipCommit { set; }
    }
}
