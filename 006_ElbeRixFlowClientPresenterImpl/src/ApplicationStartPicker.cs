/*
 * Runs exactly one of three callbacks, depending on whether the stored state is unconnected,
 * connected to a server, or logged in.
 */
using System;
using ElbeRix.Flow.Client.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class ApplicationStartPicker : IApplicationStartPicker
    {
        private readonly IApplicationStateReader _stateReader;

        public ApplicationStartPicker(IApplicationStateReader stateReader)
        {
            _stateReader = stateReader;
        }

        /// <summary>
        /// Match picks an Action without running it, and Invoke then runs only that one. The
        /// contact or session that Match passes in is ignored here.
        /// </summary>
        public void Switch(Action whenNoServerConnection, Action whenHasServerConnection, Action whenIsLoggedIn)
            => _stateReader.Match(
                    () => whenNoServerConnection,
                    _ => whenHasServerConnection,
                    _ => whenIsLoggedIn)
                .Invoke();
    }
}
