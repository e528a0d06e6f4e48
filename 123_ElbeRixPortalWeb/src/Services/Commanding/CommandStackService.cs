/*
 * Exposes outbox commands, and the portlets that send them, as NServiceKit endpoints.
 * CommandStackService and SenderStackService each take an ICommandService, reject a null one at
 * construction, and turn its results into view models with AutoMapper's static Mapper, so the
 * matching mappings must already be configured. Each list is materialised with ToList before it is
 * returned. Every handler is guarded by NcAuthorize, either on the method or on the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Models.Commanding;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using AutoMapper;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.Services;

namespace ElbeRix.Portal.Web.Services.Commanding
{
    /// <summary>
    /// Both the per-portlet-type query and listing every outbox command need authorization.
    /// </summary>
    public class CommandStackService : Service
    {
        private readonly ICommandService _commandService;

        public CommandStackService(ICommandService commandService)
        {
            if (commandService == null)
            {
                throw new ArgumentNullException("commandService");
            }
            _commandService = commandService;
        }

        [NcAuthorize]
        public List<CommandViewModel> Post(CommandRequest commandRequest)
        {
            // Only Outbox commands for the given portlet type are returned, and the PortletType is
            // passed through unchanged, even when it is null.
            return _commandService.GetCommands(commandRequest.PortletType, CommandType.Outbox).Select(Mapper.Map<CommandViewModel>).ToList();
        }

        [NcAuthorize]
        public List<CommandViewModel> Get(CommandsRequest commandRequest)
        {
            return _commandService.GetCommands(CommandType.Outbox).Select(Mapper.Map<CommandViewModel>).ToList();
        }
    }

    [NcAuthorize]
    public class SenderStackService : Service
    {
        private readonly ICommandService _commandService;

        public SenderStackService(ICommandService commandService)
        {
            if (commandService == null)
            {
                throw new ArgumentNullException("commandService");
            }
            _commandService = commandService;
        }

        public List<PortletBaseViewModel> Post(SenderRequest sender)
        {
            // Only each posted command's CommandId is used; a request with no commands passes an
            // empty id list, because the constructor initialises Commands.
            var commandIds = sender.Commands.Select(x => x.CommandId).ToList();
            return _commandService.GetSenders(commandIds).Select(Mapper.Map<PortletBaseViewModel>).ToList();
        }

        public List<PortletBaseViewModel> Post(SenderTypeRequest sender)
        {
            // Senders are looked up by portlet type rather than by command ids.
            return _commandService.GetSenders(sender.PortletType).Select(Mapper.Map<PortletBaseViewModel>).ToList();
        }
    }
}
