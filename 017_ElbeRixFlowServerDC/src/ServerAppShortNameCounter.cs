/*
 * Pairs an application short name, fixed after construction, with the last number used for it,
 * which can be updated.
 */
namespace ElbeRix.Flow.Server.DC
{
    public class ServerAppShortNameCounter
    {
        public ServerAppShortNameCounter(string appShortName, int lastNumber)
        {
            AppShortName = appShortName;
            LastNumber = lastNumber;
        }

        public string AppShortName { get; private set; }

        public int LastNumber { get; set; }
    }
}
