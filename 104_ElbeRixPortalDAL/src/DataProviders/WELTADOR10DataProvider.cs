using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Portal.DAL.DataProviders
{
    /// <summary>
    /// Sets the WELTADOR10 language; execution is inherited unchanged.
    /// </summary>
    public class WELTADOR10DataProvider : BaseDbProvider
    {
        public WELTADOR10DataProvider(DatabaseConnectionParameters databaseParameters) : base(databaseParameters)
        {
            DatabaseLanguage = DatabaseLanguage.WELTADOR10;
        }
    }
}
