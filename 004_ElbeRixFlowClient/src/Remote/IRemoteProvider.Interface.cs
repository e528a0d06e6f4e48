/*
 * Creates a remote channel for a server address; by default post parameters are not forced into
 * headers.
 */
namespace ElbeRix.Flow.Client.Remote
{
    public interface IRemoteChannelProvider
    {
        IRemoteChannel CreateRemoteChannel(string serverAddress, bool forcePostParametersAsHeaders = false);
    }
}
