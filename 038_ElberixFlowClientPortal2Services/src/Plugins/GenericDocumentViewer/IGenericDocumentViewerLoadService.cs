/*
 * Declares loading and downloading documents described by string dictionaries. Load and Download
 * take only the document fields, while GetThanLoad also takes a session context and a binary data
 * source execution DTO.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace  Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer
{
    public interface IGenericDocumentViewerLoadService
    {
        object Load(Dictionary<string, string> document);
        object GetThanLoad(Dictionary<string, string> document, ISessionContext sessionContext, BinaryDataSourceExecutionDto binaryDataSourceExecutionDto);

        string Download(Dictionary<string, string> document);
    }
}
