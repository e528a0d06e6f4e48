/*
 * Creates, through one raw SQL statement, a table holding a Username and a LastStep integer per
 * row, keyed by an auto-incrementing Id.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    /// <summary>
    /// Migration to create the UserOnboardingStep table which tracks user onboarding steps.
    /// </summary>
    public class Migration1576836730 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1576836730;

        public Migration1576836730(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Username has no uniqueness constraint, so the schema alone does not prevent two rows
            // for one user; Migration1582295542 later clamps LastStep values above 2.
            executeRawSqlService.Execute("CREATE TABLE UserOnboardingStep (Id integer primary key autoincrement unique, Username TEXT, LastStep INT)");
        }
    }
}
