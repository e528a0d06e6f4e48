/*
 * Sets the content of an image element on the page through a JavaScript module, either from a
 * stream or from a plain source string. Setup must finish first. Until the module is imported,
 * ShowImage and SetImage silently do nothing, as they also do for a null or empty element id.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

using System.Threading.Tasks;
using Framework.Util;
using Microsoft.JSInterop;
using Misc;
using Stream = System.IO.Stream;

public class ShowBlobImageService
{
    private readonly IJSRuntime _jsRuntime;
    private IMaybe<IJSObjectReference> _module = Actually.No<IJSObjectReference>();
    private const string JSModulePath = "./_content/ElbeRix.Flow.Client.SharedWebComponents/ShowBlobImage.js";

    public ShowBlobImageService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async ValueTask Setup()
    {
        _module = await _jsRuntime.ImportModule(JSModulePath);
    }
    
    public async Task ShowImage(string elementId, Func<ValueTask<Stream>> fetchBlob)
    {
        // The blob is fetched only after both checks pass, so a call that would be skipped never
        // opens a stream.
        if (_module.TryGetValue(out var module) && !string.IsNullOrEmpty(elementId))
        {
            var blobStream = await fetchBlob();
            try
            {
                // The stream is wrapped in a DotNetStreamReference so the JavaScript side can read
                // its content.
                await module.InvokeVoidAsync("setImage", elementId, new DotNetStreamReference(blobStream));
            }
            finally
            {
                // Disposal runs after the JavaScript call has finished or thrown, so the stream
                // stays open for exactly as long as the call can read it.
                if (blobStream != null) await blobStream.DisposeAsync();
            }
        }
    }

    public async Task SetImage(string elementId, string src)
    {
        if (_module.TryGetValue(out var module) && !string.IsNullOrEmpty(elementId))
        {
            await module.InvokeVoidAsync("setImageSrc", elementId, src);
        }
    }
}
