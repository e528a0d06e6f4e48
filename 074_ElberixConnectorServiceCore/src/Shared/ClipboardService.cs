/*
 * Reads and writes the browser clipboard by calling the navigator.clipboard functions through JS
 * interop. Each method returns the interop call's task directly.
 */
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace Elberix.Connector.Service.Core.Shared
{
    internal class ClipboardService : IClipboardService
    {
        private readonly IJSRuntime jsRuntime;

        public ClipboardService(IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
        }

        public ValueTask<string> ReadText()
        {
            return jsRuntime.InvokeAsync<string>("navigator.clipboard.readText");
        }

        public ValueTask WriteText(string text)
        {
            return jsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", text);
        }
        public ValueTask WriteFlow6CanvasXml(string xml)
        {
            // Puts a fixed marker in front of the XML, so the clipboard holds the marker followed
            // immediately by the XML text.
            return jsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", "[_COPIED_FROM_CONNECTOR_SERVICE_]" + xml);
        }
    }
}
