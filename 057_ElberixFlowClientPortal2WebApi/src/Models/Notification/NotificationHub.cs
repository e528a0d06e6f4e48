/*
 * Empty SignalR hub that Program maps at /notifications. It declares no client-callable methods.
 */
using Microsoft.AspNetCore.SignalR;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Notification
{
    public class NotificationHub : Hub
    {
    }
}
