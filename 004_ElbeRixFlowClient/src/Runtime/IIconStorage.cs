/*
 * Declares a contract for storing icons by name and scale: a settable icon size, native path
 * lookup, an existence check and fetching over a remote channel.
 */
using ElbeRix.Flow.Client.Remote;
using System;

namespace ElbeRix.Flow.Client.Runtime
{
    public interface IIconStorage
    {
        int IconSize
        {
            get;
            set;
        }
        string GetNativeIconPath(string iconName, float scale);
        Boolean Exists(string iconName, float scale);
        void FetchIcon(string iconName, IRemoteChannel remoteChannel, float scale);
    }
}
