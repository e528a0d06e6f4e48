using System;
using System.Configuration;
using System.Net;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests;
using NServiceKit.Common.Web;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.StackServices
{
    /// <summary>
    /// Document Management Service have method to return document data by API.
    /// </summary>
    public class DocumentManagementStackService : BaseService
    {
        /// <summary>
        /// The trailing slash lets the document Id be appended as the last path segment.
        /// </summary>
        private const string ApiPath = "/api/document/";

        /// <summary>
        /// Initialise the Cache Data Provider
        /// </summary>
        /// <param name="cacheDataProvider"></param>
        public DocumentManagementStackService(ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
        }

        /// <summary>
        /// On Document item of list post content will be shows with following method
        /// HttpResult 
        /// </summary>
        /// <param name="docManagementRequest">Request doc management request object from View</param>
        /// <returns>Document content with respective format(pdf)</returns>
        public HttpResult Post(DocumentManagementRequest docManagementRequest)
        {
            // The Id is escaped as a single path segment, so "/" or "?" in it cannot change the
            // route. A null Id becomes empty and requests the bare "/api/document/".
            var documentViewModel =
                (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + ApiPath + Uri.EscapeDataString(docManagementRequest.Id ?? string.Empty))
                    .
                    GetJsonFromUrl(
                        webReq => webReq.Headers.Add("SITTING_KEY", SittingKey))
                    .FromJson<Models.DocumentViewModel>();
            // A null Content is answered with HTTP 204, not an empty file.
            if (documentViewModel.Content == null)
            {
                // set custom status code and description for the response
                return new HttpResult(HttpStatusCode.NoContent,"ErrorMessage_NoContent");
            }
            // The Content-Type comes from the title's extension. For example, "a.pdf" gives
            // application/pdf, and an unknown extension gives application/octet-stream.
            return new HttpResult(documentViewModel.Content, System.Web.MimeMapping.GetMimeMapping(documentViewModel.Title));
        }        
    }
}
