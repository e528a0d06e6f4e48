using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    /// <summary>
    /// Migration to update the UserOnboardingStep to not reference a step which no longer exists anymore.
    /// </summary>
    public sealed class Migration1582295542 : IMigration
    {
        /// <summary>
        /// Caps the stored onboarding progress at step 2.
        /// </summary>
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1582295542;

        public Migration1582295542(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Any value above 2 becomes 2. Rows at 2 or below, and rows with NULL, are left
            // unchanged.
            executeRawSqlService.Execute("update UserOnboardingStep set LastStep = 2 where LastStep > 2");
        }
    }
}
