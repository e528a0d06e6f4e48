/*
 * Exposes two file endpoints for an execution: one fetches a named file and wraps it in an HTTP
 * result, the other deletes it, both running through the base class's session-scoped Work call.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using NServiceKit.Common.Web;
using System;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class FileStackService : BaseService
    {
        private readonly IWebFileService webFileService;

        public FileStackService(IWebFileService webFileService, ICacheDataProvider cacheDataProvider):base(cacheDataProvider)
        {
            this.webFileService = webFileService ?? throw new ArgumentNullException(nameof(webFileService));
        }

        public HttpResult Post(FileRequest fileRequest)
        {
            // The content type comes from the file name's extension via MimeMapping, so report.pdf
            // is served as application/pdf, and an unknown extension gets
            // application/octet-stream.
            return Work(GetCurrentContext(), session => new HttpResult(webFileService.Get(session, fileRequest.ExecutionIdentity, fileRequest.TemplateId, fileRequest.Name), MimeMapping.GetMimeMapping(fileRequest.Name)));
        }

        public HttpResult Post(FileDeleteRequest deleteRequest)
        {
            return Work(GetCurrentContext(), session => new HttpResult(webFileService.Delete(session, deleteRequest.ExecutionIdentity, deleteRequest.TemplateId, deleteRequest.Name)));
        }
    }
}
