using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject
{
    #region AppShortNameCounterRecord

    /// <summary>
    /// One row per application short name, holding the last number counted for it.
    /// </summary>
    [Table("DBAppShortNameCounter")]
    public class AppShortNameCounterRecord
    {
        [PrimaryKey]
        public string AppShortName { get; set; }
        public int LastNumber { get; set; }

        public ServerAppShortNameCounter ToDomain()
        {
            // LastNumber = LastNumber assigns the property to itself; the value passed is the
            // stored number unchanged.
            return new ServerAppShortNameCounter(AppShortName, LastNumber = LastNumber);
        }

        public static AppShortNameCounterRecord FromDomain(ServerAppShortNameCounter appShortNameCounter)
        {
            return new AppShortNameCounterRecord()
            {
                AppShortName = appShortNameCounter.AppShortName,
                LastNumber = appShortNameCounter.LastNumber
            };
        }
    }
    #endregion
}
