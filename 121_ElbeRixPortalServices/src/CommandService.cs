/*
 * Reads plugin commands and sender portlets from the portal unit of work and maps them to DTOs.
 * Each method queries a repository, filters the rows, then maps each entity with AutoMapper's
 * static Mapper. The returned sequences are lazy LINQ results, so the query and the mapping run
 * only when the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services
{
    public class CommandService : ICommandService
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;

        public CommandService(PortalUnitOfWork portalUnitOfWork)
        {
            _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public IEnumerable<CommandDto> GetCommands(string pluginType, CommandType commandType)
        {
            // Single throws unless exactly one plugin has this code, and that plugin's Commands
            // collection is then filtered by type.
            return _portalUnitOfWork.PluginRepository.Get()
                .Single(x => x.Code == pluginType).Commands
                .Where(y => y.CommandType == commandType)
                .Select(Mapper.Map<CommandDto>);
        }

        public IEnumerable<CommandDto> GetCommands(CommandType commandType)
        {
            return _portalUnitOfWork.CommandRepository.Get()
                .Where(y => y.CommandType == commandType)
                .Select(Mapper.Map<CommandDto>);
        }

        public IEnumerable<PortletBaseDto> GetSenders(List<int> commandIds)
        {
            // Three queries are chained: the ids give command codes, the codes give the codes of
            // plugins that own a Send command with one of them, and those codes pick the portlets
            // whose PortletType matches. For example, ids [5] with code "X" select every plugin
            // that has a Send command "X", then the portlets of those plugin types.
            var commandCodes = _portalUnitOfWork.CommandRepository.Get().Where(p => commandIds.Contains(p.Id)).Select(x => x.Code);

            var commands = _portalUnitOfWork.PluginRepository.Get().Where(z => z.Commands.Any(p => commandCodes.Contains(p.Code) && p.CommandType == CommandType.Send)).Select(x => x.Code);
            
            return _portalUnitOfWork.PortletRepository.Get().Where(x => commands.Contains(x.PortletType)).Select(Mapper.Map<PortletBaseDto>);
        }

        public IEnumerable<PortletBaseDto> GetSenders(string pluginType)
        {
            // Portlets are matched directly by PortletType against the plugin code, without
            // looking at its commands.
            return _portalUnitOfWork.PortletRepository.Get().Where(x => x.PortletType == pluginType)
                .Select(Mapper.Map<PortletBaseDto>);
        }
    }
}
