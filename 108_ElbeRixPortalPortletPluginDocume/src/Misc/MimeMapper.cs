/*
 * Maps a MIME type or a file name to one of the DocumentType kinds. Unknown or missing input gives
 * unknown.
 */
using System.IO;
using System.Web;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Misc
{
    /// <summary>
    /// The document kind the list shows for a document, from its MIME type or its file name.
    /// </summary>
    public static class MimeMapper
    {
        public static string GetDocumentTypeByMimeType(string mimeType)
        {
            // The checks run in order, and the first match wins.
            if (string.IsNullOrEmpty(mimeType))
                return DocumentType.unknown;
            if (mimeType == "application/pdf")
                return DocumentType.pdf;
            if (mimeType.StartsWith("image/"))
                return DocumentType.image;
            // Substring checks cover both the older types, such as application/vnd.ms-excel, and
            // the newer spreadsheetml kind.
            if (mimeType.Contains("excel") || mimeType.Contains("spreadsheet"))
                return DocumentType.excel;
            if (mimeType.Contains("msword") || mimeType.Contains("wordprocessing"))
                return DocumentType.word;
            if (mimeType.Contains("powerpoint") || mimeType.Contains("presentation"))
                return DocumentType.powerpoint;
            return DocumentType.unknown;
        }

        public static string GetDocumentTypeByTitle(string title)
        {
            // A name without an extension is unknown with no lookup. Otherwise MimeMapping maps it
            // by extension, so "report.pdf" gives application/pdf and then pdf.
            return string.IsNullOrEmpty(Path.GetExtension(title ?? string.Empty))
                ? DocumentType.unknown
                : GetDocumentTypeByMimeType(MimeMapping.GetMimeMapping(title));
        }
    }
}
