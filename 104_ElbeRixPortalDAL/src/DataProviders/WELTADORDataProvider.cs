using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Portal.DAL.DataProviders
{
    /// <summary>
    /// Sets the WELTADOR language; execution is inherited unchanged.
    /// </summary>
    public class WELTADORDataProvider : BaseDbProvider
    {
        public WELTADORDataProvider(DatabaseConnectionParameters databaseParameters) : base(databaseParameters)
        {
            DatabaseLanguage = DatabaseLanguage.WELTADOR;
        }
    }
}
