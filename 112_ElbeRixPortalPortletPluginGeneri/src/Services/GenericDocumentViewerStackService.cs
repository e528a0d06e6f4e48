/*
 * Serves a document stored in a data source row. Post copies the query settings from the request,
 * adds the current web session, and runs the query through the execution service. It then reads
 * the content column of the first row, either as raw bytes or as Base64 text. The MIME type comes
 * from a file name column, an explicit MIME type column or the request's default, in that order.
 * Images are rotated by their EXIF orientation before the bytes are returned. Missing content or a
 * missing MIME type yields a 204 whose message is a translation code.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;

using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;

using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Misc;
using ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Models;
using ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Requests;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Exceptions;
using System.Net.Http;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Services
{
    /// <summary>
    ///     The GenericDocumentViewerStackService.
    /// </summary>
    /// <seealso cref="ElbeRix.Flow.Client.Web.DataAccessLayer.Api.BaseService" />
    public class GenericDocumentViewerStackService : BaseService
    {
        private readonly IExecutionService executionService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GenericDocumentViewerStackService" /> class.
        /// </summary>
        /// <param name="executionService">
        ///     The execution service.
        /// </param>
        /// <param name="cacheDataProvider">
        ///     The cache data provider.
        /// </param>
        /// <exception cref="ArgumentNullException">executionService</exception>
        public GenericDocumentViewerStackService(IExecutionService executionService, ICacheDataProvider cacheDataProvider)
            : base (cacheDataProvider)
        {
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
        }

        public HttpResult Post(DocumentViewerRequest documentViewerRequest)
        {
            // Checked before the query runs, so a request without a content column never reaches
            // the execution service.
            if (string.IsNullOrEmpty(documentViewerRequest.DataColumnName))
            {
                return new HttpResult(HttpStatusCode.NoContent, "ErrorMessage_NoContent");
            }

            // The session comes from this service's WebSession and not from the request.
            var dataSourceExecutionDto = new DataSourceExecutionDto
            {
                Session = this.WebSession,
                QueryId = documentViewerRequest.QueryId,
                DataSourceType = documentViewerRequest.DataSourceType,
                WorkflowId = documentViewerRequest.WorkflowId,
                OutputVariable = documentViewerRequest.OutputVariable,
                RowFilter = documentViewerRequest.RowFilter,
                GlobalVariables = documentViewerRequest.GlobalVariables
            };

            var dataSourceExecutionResultDto = this.executionService.Execute(dataSourceExecutionDto);
            Document document = null;

            // With no rows, document stays null, and the check below turns that into NoContent.
            // Only row 0 is ever read.
            if (dataSourceExecutionResultDto.Rows.Count > 0)
            {
                document = new Document
                {
                    MimeType = this.GetMimeType(documentViewerRequest, dataSourceExecutionResultDto)
                };

                // Single throws if the row has no key equal to DataColumnName. Keys are compared
                // with ==, which is case-sensitive.
                var column = dataSourceExecutionResultDto.Rows[0].Single(x => x.Key == documentViewerRequest.DataColumnName)
                    .Value;
                if (column is byte[] bytes)
                {
                    document.Content = bytes;
                }
                else
                {
                    // A non-empty string is treated as Base64, and Convert.FromBase64String throws
                    // FormatException on invalid text. Any other value type leaves Content null.
                    if (column is string base64Encoded && !string.IsNullOrEmpty(base64Encoded))
                    {
                        document.Content = Convert.FromBase64String(base64Encoded);
                    }
                }
            }

            if (document?.Content == null)
            {
                return new HttpResult(HttpStatusCode.NoContent, "ErrorMessage_NoContent");
            }

            // Runs only for MIME types such as "image/jpeg". It comes before the empty-MIME check
            // because an image type is by definition non-empty.
            if (document.MimeType != null && document.MimeType.StartsWith("image/"))
            {
                RotateImageIfNeeded(document);
            }

            // Reached when there is content but no file name column, no MIME column and no
            // DefaultMimeType.
            if (string.IsNullOrEmpty(document.MimeType))
            {
                return new HttpResult(HttpStatusCode.NoContent, "ErrorMessage_NoFileTypeFound");
            }

            return new HttpResult(document.Content, document.MimeType);
        }

        /// <summary>
        /// If the bytes don't decode to a Bitmap, the content is left unchanged. Otherwise the
        /// rotated bitmap is re-encoded and replaces the original bytes.
        /// </summary>
        private static void RotateImageIfNeeded(Document document) {
            var converter = new ImageConverter();
            if (!(converter.ConvertFrom(document.Content) is Bitmap bitmap)) return;
            ImageHelper.RotateImageByExifOrientationData(bitmap, true);
            document.Content = converter.ConvertTo(bitmap, typeof(byte[])) as byte[];
        }

        /// <summary>
        /// Example: FileNameColumn "FileName" holding "report.pdf" gives "application/pdf" from the
        /// file extension. An unknown extension maps to "application/octet-stream", so once a file
        /// name column is set, the default is never used.
        /// </summary>
        private string GetMimeType(DocumentViewerRequest documentViewerRequest, DataSourceExecutionResultDto dataSourceExecutionResultDto)
        {
            if (!string.IsNullOrEmpty(documentViewerRequest.FileNameColumn))
            {
                return System.Web.MimeMapping.GetMimeMapping(
                    dataSourceExecutionResultDto.Rows[0].Single(x => x.Key == documentViewerRequest.FileNameColumn)
                        .Value
                        .ToString());
            }

            if (!string.IsNullOrEmpty(documentViewerRequest.MimeTypeColumnName))
            {
                return dataSourceExecutionResultDto.Rows[0].Single(x => x.Key == documentViewerRequest.MimeTypeColumnName)
                    .Value.ToString();
            }

            // This may be null or empty, which Post turns into ErrorMessage_NoFileTypeFound.
            return documentViewerRequest.DefaultMimeType;
        }
    }
}
