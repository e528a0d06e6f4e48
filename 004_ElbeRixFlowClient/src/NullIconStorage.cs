/*
 * Icon storage that holds nothing. Every icon is reported missing, fetching does nothing, and the
 * native path is an empty string; IconSize is only stored.
 */
using ElbeRix.Flow.Client.Remote;

namespace ElbeRix.Flow.Client
{
    public class NullIconStorage : IIconStorage
    {
        public int IconSize { get; set; }
        public bool Exists(string iconName, float scale)
        {
            return false;
        }

        public void FetchIcon(string iconName, IRemoteChannel remoteChannel, float scale)
        {
        }

        public string GetNativeIconPath(string iconName, float scale)
        {
            return string.Empty;
        }
    }
}
