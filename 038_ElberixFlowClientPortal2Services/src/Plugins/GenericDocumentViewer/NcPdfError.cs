/*
 * Carries a single integer error code as an immutable value record.
 */
namespace Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;

public record NcPdfError(int NcCode);
