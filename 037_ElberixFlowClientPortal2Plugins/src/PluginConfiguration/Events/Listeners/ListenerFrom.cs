/*
 * Identifies a listener's source by the Id inherited from ParticipantBase and adds nothing.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners
{
    public class ListenerFrom : ParticipantBase
    {
    }
}
