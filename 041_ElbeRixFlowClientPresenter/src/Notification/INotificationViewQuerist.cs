/*
 * Connection and login checks, plus lookup of the job id for a started handover workflow as an
 * IMaybe.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public interface INotificationViewQuerist
    {
        bool IsConnected();
        bool IsLoggedIn();
        
        IMaybe<Guid> JobIdOfStartedHandoverWorkflow(Guid id);
    }
}
