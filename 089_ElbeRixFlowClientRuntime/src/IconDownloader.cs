/*
 * Requests an icon over the remote channel under a name built from the icon string and side
 * length, and hands the response body to the caller's writer.
 */
namespace ElbeRix.Flow.Client.Runtime
{
    using ElbeRix.Flow.Client.Remote;
    using System;
    using System.Collections.Generic;
    using System.IO;
    
    internal class IconDownloader : IIconDownloader
    {
        public IconDownloader(IRemoteChannel remoteChannel)
        {
            RemoteChannel = remoteChannel;
        }

        private IRemoteChannel RemoteChannel { get; set; }

        public async Task<bool> TryDownloadIcon(IconString iconString, int sideLength, Action<Stream> writer)
        {
            try
            {
                string iconName = iconString.ToString(sideLength);
                Dictionary<string, string> data = new Dictionary<string, string>
                {
                    { "ICON_NAME", iconName }
                };

                using (RemoteResponse response = await RemoteChannel.Get("GetIcon", data))
                {
                    // The writer must consume the stream here, because the response is disposed
                    // when this block ends.
                    writer(response.ResponseBody);
                }

                return true;
            }
            catch
            {
                // Any exception, including one thrown by the writer, yields false instead of
                // propagating.
                return false;
            }
        }
    }
}
