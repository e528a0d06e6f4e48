/*
 * Shared base giving listener sources and receivers an integer Id, zero by default.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events
{
    public abstract class ParticipantBase
    {
        public int Id { get; set; }
    }
}
