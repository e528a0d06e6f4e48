/*
 * Chooses among three start callbacks: no server, server connected, or logged in.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter
{
    public interface IApplicationStartPicker
    {
        void Switch(Action whenNoServerConnection, Action whenHasServerConnection, Action whenIsLoggedIn);
    }
}
