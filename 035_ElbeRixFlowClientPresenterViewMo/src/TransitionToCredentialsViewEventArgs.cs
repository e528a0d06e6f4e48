/*
 * Immutable event data for a transition to the credentials view, carrying the server address, user
 * ID, login type and bearer string; each value is stored as given, with no null checks.
 */
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Values;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionToCredentialsViewEventArgs
        : EventArgs
    {
        public TransitionToCredentialsViewEventArgs(FlowServerAddress serverAddress, string userId, LoginType type, string bearer)
        {
            ServerAddress = serverAddress;
            UserId = userId;
            Type = type;
            Bearer = bearer;
        }

        public FlowServerAddress ServerAddress { get; }
        public string UserId { get; }
        public LoginType Type { get; }
        public string Bearer { get; }
    }
}
