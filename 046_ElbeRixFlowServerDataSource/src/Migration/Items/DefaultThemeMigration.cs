/*
 * Saves SharedTheme.DefaultTheme as the environment theme in a single call, without looking at any
 * theme already stored.
 */
using System;
using ElbeRix.Flow.Communication.DC.Administration.Branding;


namespace ElbeRix.Flow.Server.DataSource.Migration.Items
{
    public class DefaultThemeMigration : IMigration
    {
        public void ExecuteMigration(IServerDataSource dataSource)
        {
            dataSource.EnvironmentConfigurationSource.SaveTheme(SharedTheme.DefaultTheme);
        }

        public Guid MigrationIdentifier { get; } = new Guid("4BC96A2C-67FC-4119-9748-D7508BB777AC");

        public string Name { get; } = "Default theme";
    }
}
