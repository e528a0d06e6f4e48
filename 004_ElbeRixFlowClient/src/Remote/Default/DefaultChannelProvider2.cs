/*
 * Creates a new DefaultHttpRemoteChannel2 on each call and passes the server address and the
 * header flag straight through.
 */
using System.Net.Http;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Client.Remote.Default
{
    public class DefaultChannelProvider2 : IRemoteChannelProvider
    {
        public IRemoteChannel CreateRemoteChannel(string serverAddress, bool forcePostParametersAsHeaders = false)
        {
            return new DefaultHttpRemoteChannel2(serverAddress, forcePostParametersAsHeaders);
        }
    }
}
