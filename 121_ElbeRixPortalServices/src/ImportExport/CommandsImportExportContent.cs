/*
 * Moves a portlet's command links in and out of a JSON string. Export reads the command ids linked
 * to a portlet, resolves them through the export cache and serializes the result. Import parses
 * such a list, clears the portlet's current links and rebuilds them. It finds each command through
 * the import cache by portlet type, code and command type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.ImportExport;
using NServiceKit.Text;

namespace ElbeRix.Portal.Services.ImportExport
{
  public class CommandsImportExportContent : IPortalElementImportExportContent<PortletExportDto>
  {
    private readonly PortalUnitOfWork portalUnitOfWork;
    private readonly ExportCache exportCache;
    private readonly ImportCache importCache;

    public CommandsImportExportContent(PortalUnitOfWork portalUnitOfWork, ExportCache exportCache, ImportCache importCache)
    {
      if (portalUnitOfWork == null)
      {
        throw new ArgumentNullException("portalUnitOfWork");
      }
      if (exportCache == null)
      {
        throw new ArgumentNullException("exportCache");
      }
      if (importCache == null)
      {
        throw new ArgumentNullException("importCache");
      }
      this.portalUnitOfWork = portalUnitOfWork;
      this.exportCache = exportCache;
      this.importCache = importCache;
    }

    /// <summary>
    /// Fixed identifier "Command" returned for this kind of portlet content.
    /// </summary>
    public string Type
    {
      get { return "Command"; }
    }

    public void Import(int elementId, string data)
    {
      // Null or empty data leaves the portlet's commands untouched, matching the empty string
      // Export returns for a portlet with no commands.
      if (string.IsNullOrEmpty(data))
        return;

      var commands = JsonSerializer.DeserializeFromString<List<CommandExportDto>>(data);
      // A null or empty list also returns without clearing, so existing links are replaced only
      // when at least one command is supplied.
      if (commands != null && commands.Count > 0)
      {
        var portlet = portalUnitOfWork.PortletRepository.GetById(elementId);

        // Existing links are removed first, so the portlet ends up with one PortletCommand per
        // list entry, in list order. Duplicate entries in data give duplicate links. No commit is
        // made here.
        portlet.Commands.Clear();
        foreach (var command in commands)
        {
          // The id comes from the import cache lookup, not from the exported data, and only
          // CommandId is set on the new link.
          var portletCommand = new PortletCommand
                                 {
                                   CommandId = importCache.GetCommand(portlet.PortletType, command.Code, command.CommandType).Id
                                 };

          portlet.Commands.Add(portletCommand);
        }
      }
    }

    public string Export(int elementId)
    {
      var commandDependency = portalUnitOfWork.PortletRepository.GetById(elementId).Commands.Select(x => x.CommandId).ToList();

      // A portlet with no commands exports as an empty string, which Import treats as nothing to
      // do.
      if (commandDependency.Count == 0)
        return string.Empty;

      var result = exportCache.GetCommands(commandDependency);

      return JsonSerializer.SerializeToString(result);
    }
  }
}
