/*
 * Stores the bundled action_bar_logo bitmap as the environment logo. The bitmap is converted to a
 * byte array with ImageConverter and saved under a fixed file name.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Server.DataSource.Properties;


namespace ElbeRix.Flow.Server.DataSource.Migration.Items
{
    public class DefaultLogoMigration : IMigration
    {
        public void ExecuteMigration(IServerDataSource dataSource)
        {
            Bitmap defaultLogo = Resources.action_bar_logo;
            ImageConverter converter = new ImageConverter();
            byte[] defaultLogoByteArray = (byte[])converter.ConvertTo(defaultLogo, typeof(byte[]));

            // The asynchronous SaveLogo runs on a thread-pool task and is blocked on. The
            // synchronous migration therefore returns only after the save finishes, and GetResult
            // rethrows any failure to the migrator.
            Task.Run(() =>
            {
                return dataSource.EnvironmentConfigurationSource.SaveLogo(
                    new SharedLogo
                    {
                        FileName = "action_bar_logo.png",
                        Data = defaultLogoByteArray
                    }
                ).AsTask();
            }).GetAwaiter().GetResult();
        }

        public Guid MigrationIdentifier { get; } = new Guid("E411F080-47A1-4EB6-B3D5-3312A4FF8A7E");

        public string Name { get; } = "Default logo";
    }
}
