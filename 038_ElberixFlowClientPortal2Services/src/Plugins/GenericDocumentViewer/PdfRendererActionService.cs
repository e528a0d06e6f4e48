/*
 * Hands each document viewer action, with its arguments unchanged, to one of seven injected
 * services and returns that service's result. Load, GetThanLoad and Download share the load
 * service; every other action has a service of its own. No state is kept beyond the service
 * references, which are set once in the constructor.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

/// <summary>
/// Hands each document viewer action to the service that does it.
/// </summary>
public class PdfRendererActionService : IPdfRendererActionService
{
    /// <summary>
    /// Serves Load, GetThanLoad and Download.
    /// </summary>
    private readonly IGenericDocumentViewerLoadService loadService;
    private readonly IGenericDocumentViewerRenderPdfPages renderPdfPages;
    private readonly IGenericDocumentViewerPrintImageService printImageService;
    private readonly IGenericDocumentViewerThumbnailService thumbnailService;
    private readonly IGenericDocumentViewerBookmarkService bookmarkService;
    private readonly IGenericDocumentViewerUnloadService unloadService;
    private readonly IGenericDocumentViewerAnotationService anotationService;

    public PdfRendererActionService(
        IGenericDocumentViewerLoadService loadService,
        IGenericDocumentViewerRenderPdfPages renderPdfPages,
        IGenericDocumentViewerPrintImageService printImageService,
        IGenericDocumentViewerThumbnailService thumbnailService,
        IGenericDocumentViewerBookmarkService bookmarkService,
        IGenericDocumentViewerUnloadService unloadService,
        IGenericDocumentViewerAnotationService anotationService)
    {
        // Each dependency is checked here, so a missing one throws ArgumentNullException when the
        // service is built rather than when its action is first called.
        this.loadService = loadService ?? throw new ArgumentNullException(nameof(loadService));
        this.renderPdfPages = renderPdfPages ?? throw new ArgumentNullException(nameof(renderPdfPages));
        this.printImageService = printImageService ?? throw new ArgumentNullException(nameof(printImageService));
        this.thumbnailService = thumbnailService ?? throw new ArgumentNullException(nameof(thumbnailService));
        this.bookmarkService = bookmarkService ?? throw new ArgumentNullException(nameof(bookmarkService));
        this.unloadService = unloadService ?? throw new ArgumentNullException(nameof(unloadService));
        this.anotationService = anotationService ?? throw new ArgumentNullException(nameof(anotationService));
    }

    public object Load(Dictionary<string, string> document) => loadService.Load(document);

    /// <summary>
    /// Goes to the same load service as Load, adding the session context and the binary data source
    /// execution.
    /// </summary>
    public object GetThanLoad(Dictionary<string, string> document, ISessionContext sessionContext, BinaryDataSourceExecutionDto binaryDataSourceExecutionDto)
        => loadService.GetThanLoad(document, sessionContext, binaryDataSourceExecutionDto);

    public object RenderPdfPages(Dictionary<string, string> dto) => renderPdfPages.RenderPdfPages(dto);

    public object PrintImage(Dictionary<string, string> dto) => printImageService.PrintImage(dto);

    public object RenderThumbnailImages(Dictionary<string, string> dto) => thumbnailService.RenderThumbnailImages(dto);

    public object GetBookmarks(Dictionary<string, string> dto) => bookmarkService.GetBookmarks(dto);

    public object Unload(Dictionary<string, string> jsonObject) => unloadService.Unload(jsonObject);

    /// <summary>
    /// Download is served by the load service too, not by a service of its own; its string result
    /// is returned as is.
    /// </summary>
    public string Download(Dictionary<string, string> document) => loadService.Download(document);

    /// <summary>
    /// The annotation service handles only this action.
    /// </summary>
    public object RenderAnnotationComments(Dictionary<string, string> request) => anotationService.RenderAnnotationComments(request);
}
