/*
 * Contract for fetching a sized icon and handing its stream to a writer.
 */
namespace ElbeRix.Flow.Client.Runtime
{
    using System;
    using System.IO;
    
    public interface IIconDownloader
    {
        Task<bool> TryDownloadIcon(IconString iconString, int sideLength, Action<Stream> writer);
    }
}
