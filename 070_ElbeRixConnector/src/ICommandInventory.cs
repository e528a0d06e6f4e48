using System.Collections.Generic;
using ElbeRix.Connector.Data;

namespace ElbeRix.Connector
{
    /// <summary>
    /// Lets a connector list and run the other commands of its application.
    /// </summary>
    public interface ICommandInventory
    {
        Trinket ExecuteNamedCommand(string command, Trinket input, IDictionary<string, string> messageHeaders, string sessionId, object hostingServer);

        IEnumerable<string> GetCommands();
    }
}
