/*
 * Rewrites connector names on a portlet's queries during import, using the name mapping held by
 * ImportObjectsMapper. It carries no data of its own: Export always returns an empty string, and
 * Import ignores its data argument and relies only on the mapper's ConnectorsDictionary.
 */
using System;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.ImportExport;

namespace ElbeRix.Portal.Services.ImportExport
{
  public class ConnectorImportExportContent : IPortalElementImportExportContent<PortletExportDto>
  {
    private readonly PortalUnitOfWork portalUnitOfWork;
    private readonly ImportObjectsMapper importObjectsMapper;

    public ConnectorImportExportContent(PortalUnitOfWork portalUnitOfWork, ImportObjectsMapper importObjectsMapper)
    {
      if (portalUnitOfWork == null)
        throw new ArgumentNullException("portalUnitOfWork");

      if (importObjectsMapper == null)
        throw new ArgumentNullException("importObjectsMapper");

      this.portalUnitOfWork = portalUnitOfWork;
      this.importObjectsMapper = importObjectsMapper;
    }

    public string Type
    {
      get { return "Connector"; }
    }

    public void Import(int elementId, string data)
    {
      var portlet = portalUnitOfWork.PortletRepository.GetById(elementId);

      foreach (var query in portlet.Queries)
      {
        // A query with no connector name, or with a name missing from the mapping, keeps its name.
        // For example, with mapping A->B a query on A becomes B and one on C stays C.
        if (query.ConnectorName != null && importObjectsMapper.ConnectorsDictionary.ContainsKey(query.ConnectorName))
        {
          query.ConnectorName = importObjectsMapper.ConnectorsDictionary[query.ConnectorName];
        }
      }
    }

    public string Export(int elementId)
    {
      return string.Empty;
    }
  }
}
