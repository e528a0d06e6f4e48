/*
 * Imports a portal export uploaded as a multipart request and answers every outcome with HTTP 200
 * and an ImportViewModel. The first part is read as UTF-8 JSON into an ExportDto. An export with
 * the wrong version is refused before anything else is read. The second part holds a connector
 * map. When that map is non-empty, the import runs with it. Otherwise, if the export contains
 * connector content, those connectors come back with a MapConnectors fault and nothing is
 * imported. If there is no connector content, the import runs with no map.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Web.Models;
using Newtonsoft.Json;

namespace ElbeRix.Portal.Web.Controllers.Api.ImportExport
{
  [PortalSessionActionFilter]
  public class ImportController : System.Web.Http.ApiController
  {
    private readonly IPortalImportExportService _portalImportExportService;
    private readonly IVersionService _versionService;

    public ImportController(
      IPortalImportExportService portalImportExportService,
      IVersionService versionService)
    {
      if (portalImportExportService == null)
      {
        throw new ArgumentNullException("portalImportExportService");
      }

      this._portalImportExportService = portalImportExportService;
      this._versionService = versionService;
    }

    public async Task<HttpResponseMessage> Post()
    {
      if (!Request.Content.IsMimeMultipartContent())
      {
        throw new System.Web.Http.HttpResponseException(HttpStatusCode.UnsupportedMediaType);
      }

      var provider = await Request.Content.ReadAsMultipartAsync();
      // Only the first part is treated as the export. An upload with no parts makes First throw
      // here.
      var fileBytes = await provider.Contents.First().ReadAsByteArrayAsync();
      var jsonString = Encoding.UTF8.GetString(fileBytes);
      
      var export = JsonConvert.DeserializeObject<ExportDto>(jsonString);
      
      // An export whose "Version" property is not this portal's version, or that has none, is
      // refused with IncorrectVersion.
      if (export.Portal.Properties.Count(x => x.PropertyKey == "Version" && x.PropertyValue == this._versionService.CurrentVersion.ToString()) == 0) {    
        return Request.CreateResponse(HttpStatusCode.OK, new ImportViewModel()
        {
          Imported = false,
          FaultReason = ImportFaultReason.IncorrectVersion
        });
      }

      // The connector map in the second part is read only after the version check passes. An
      // upload with only one part fails here because index 1 is out of range.
      var connectorFileBytes = await provider.Contents[1].ReadAsByteArrayAsync();
      var jsonConnectorsString = Encoding.UTF8.GetString(connectorFileBytes);
      var userConnectorsMap = JsonConvert.DeserializeObject<System.Collections.Generic.List<ConnectorImportDto>>(jsonConnectorsString);
     
      // A non-empty map always wins and the import runs at once. An empty list such as "[]" falls
      // through to the connector check below.
      if (userConnectorsMap.Count > 0) {
          this._portalImportExportService.Import(export, userConnectorsMap);
          return Request.CreateResponse(HttpStatusCode.OK, new ImportViewModel() {Imported = true});
      }

      // Returns at the first content entry whose ContentType is "Connector", deserializing its
      // ContentData as the connector list sent back to the client. Later entries are not examined.
      foreach (var x in export.Contents)
      {
        if (x.ContentType == "Connector")
        {
          var connectors =
            JsonConvert.DeserializeObject<System.Collections.Generic.List<ConnectorImportDto>>(x.ContentData);
          return Request.CreateResponse(HttpStatusCode.OK, new ImportViewModel()
          {
            Imported = false,
            FaultReason = ImportFaultReason.MapConnectors,
            Connectors = connectors
          });
        }
      }

      // Reached only when no map was supplied and the export has no connector content, so the
      // service gets null for the map.
      this._portalImportExportService.Import(export, null);
      return Request.CreateResponse(HttpStatusCode.OK, new ImportViewModel() {Imported = true});
    }
  }
}
