using System.IO;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Client.Core.Services.Interfaces;

namespace ElbeRix.Flow.Client.Core.Services
{
    public static class StoredBinaryStreamTrinketEx
    {
        /// <summary>
        /// The stored file's content from the Flow server; only the part after the last backslash is sent
        /// as the remote file name, e.g. "C:\\files\\a.jpg" gives "a.jpg".
        /// </summary>
        public static Task<Stream> GetStreamAsync(this StoredBinaryStreamTrinket trinket)
        {
            var filename = trinket.FilePath.Substring(trinket.FilePath.LastIndexOf('\\') + 1);
            return Mvx.Resolve<IFlowClientService>().GetRemoteFileAsync(filename);
        }
    }
}
