/*
 * Async clipboard access: read and write plain text, and write Flow6 canvas XML.
 */
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Shared
{
    public interface IClipboardService
    {
        public ValueTask<string> ReadText();
        public ValueTask WriteText(string text);
        public ValueTask WriteFlow6CanvasXml(string xml);
    }
}
