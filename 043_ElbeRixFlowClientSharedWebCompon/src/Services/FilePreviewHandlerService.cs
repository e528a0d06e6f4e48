/*
 * Hands a stream to a browser script that downloads it as a file, importing that script module the
 * first time a preview is requested.
 */
using Microsoft.JSInterop;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;

using static ElbeRix.Framework.Util.MaybeExtensions;
using ElbeRix.Framework.Util;
using Actually = ElbeRix.Framework.Util.Actually;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

internal class FilePreviewHandlerService : IFilePreviewHandler
{
    private readonly IJSRuntime _js;
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();

    public FilePreviewHandlerService(IJSRuntime js)
    {
        _js = js;
    }

    public async Task PreviewFile(Stream stream, string name, string extension)
    {
        if (_module.IsNone())
        {
            _module = await _js.ImportModule("./_content/ElbeRix.Flow.Client.SharedWebComponents/FileDownload.js");
        }
        // DotNetStreamReference lets the script read the stream. The using statement disposes the
        // reference when the method ends.
        using var streamRef = new DotNetStreamReference(stream);
        // The file name is name and extension joined directly, so extension must carry its own
        // dot: report plus .pdf gives report.pdf.
        if (_module.TryGetValue(out var mod)) await mod.InvokeVoidAsync("downloadFileFromStream", $"{name}{extension}", streamRef);
    }
}
