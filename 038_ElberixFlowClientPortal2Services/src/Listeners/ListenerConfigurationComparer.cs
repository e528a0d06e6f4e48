using System.Diagnostics.CodeAnalysis;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Events.Listeners;

namespace Elberix.Flow.Client.Portal2.Services.Listeners
{
    /// <summary>
    /// Two setups are equal when they share a participant and hold the same set of event names with
    /// matching Enabled flags, in any order.
    /// </summary>
    public class ListenerConfigurationComparer : IEqualityComparer<ListenerConfiguration>
    {
        /// <summary>
        /// Both arguments are dereferenced without a null check, so a null configuration throws.
        /// </summary>
        public bool Equals(ListenerConfiguration? x, ListenerConfiguration? y)
        {
            // In fact, Equals is only called for objects with the same Participant id.
            // So we need to compare count of Events and then compare Event names and states.
            if (x.From.Id != y.From.Id)
            {
                return false;
            }

            if (x.Events.Count != y.Events.Count)
            {
                return false;
            }

            // With equal counts, each event of x must have a same-named event in y with the same
            // Enabled flag; duplicates in one list can still match a different set in the other.
            var any = x.Events.Any(xEvent => y.Events.Where(yEvent => yEvent.Name == xEvent.Name && yEvent.Enabled == xEvent.Enabled).Count() == 0);
            if (any)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes only the participant id, which keeps it consistent with Equals because equal
        /// setups always share that id.
        /// </summary>
        public int GetHashCode([DisallowNull] ListenerConfiguration obj)
        {
            return obj.From.Id.GetHashCode();
        }
    }
}
