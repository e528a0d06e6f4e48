using System.Configuration;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Misc;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.StackServices
{
    /// <summary>
    /// Document Management List service have list API service for the list
    /// </summary>
    public class DocumentManagementListStackService : BaseService
    {
        private const string ApiPath = "/api/documents";

        /// <summary>
        /// Initialise Cache Data Provider
        /// </summary>
        /// <param name="cacheDataProvider"></param>
        public DocumentManagementListStackService(ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
        }

        /// <summary>
        /// All Document List will be return by returning json object
        /// this json has all information of document
        /// </summary>
        /// <param name="docListPaginationRequest">Document List parameter Object</param>
        /// <returns>Return Documents List model to View File</returns>
        public DocumentPageViewModel Post(DocListPaginationRequest docListPaginationRequest)
        {
            // This overwrites whatever the client sent. The storage API then filters by the
            // signed-in user's roles, not by request data.
            docListPaginationRequest.RolePaths = WebSession.CurrentSharedSession.AllUserRoles;

            // The base URL comes from appSettings. If the key is missing, null plus ApiPath yields
            // just "/api/documents".
            var documentPage = (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + ApiPath).
                PostJsonToUrl(
                    docListPaginationRequest,
                    webReq => webReq.Headers.Add("SITTING_KEY", SittingKey)).FromJson<DocumentPageViewModel>();
            foreach (var documentViewModel in documentPage.Documents)
            {
                // Type and MIME are both derived from the title's extension and not taken from the
                // response. For example, "report.pdf" gives the MIME type "application/pdf". An
                // unknown extension gives "application/octet-stream".
                documentViewModel.DocumentType = MimeMapper.GetDocumentTypeByTitle(documentViewModel.Title);
                documentViewModel.MimeType = System.Web.MimeMapping.GetMimeMapping(documentViewModel.Title);
            }

            return documentPage;
        }      
    }
}
