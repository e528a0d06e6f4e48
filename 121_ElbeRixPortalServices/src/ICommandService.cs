/*
 * Contract for reading commands by type, optionally filtered by plugin type, and the portlet
 * senders found by command ids or by plugin type.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services
{
    public interface ICommandService
    {
        IEnumerable<CommandDto> GetCommands(string pluginType, CommandType commandType);

        IEnumerable<PortletBaseDto> GetSenders(List<int> commandIds);

        IEnumerable<CommandDto> GetCommands(CommandType commandType);

        IEnumerable<PortletBaseDto> GetSenders(string pluginType);
    }
}
