using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    /// <summary>
    /// Events go into a queue and carry a status that changes as they are processed.
    /// </summary>
    public interface IEventSource
    {
        /// <summary>
        /// Gets list of all registered event configurations.
        /// Never returns null.
        /// </summary>
        IReadOnlyCollection<SharedEventConfiguration> GetEventConfigurations();

        /// <summary>
        /// Sets <see cref="SharedEventConfiguration"/>.
        /// If there isn't specified <see cref="SharedEventConfiguration"/>,
        /// new one will be created, otherwise the existing one will be modified.
        /// </summary>
        void SetEventConfiguration(SharedEventConfiguration config);

        /// <summary>
        /// Adds new event into event queue. It must be ready to be dispatched.
        /// </summary>
        void RegisterEvent(SharedEvent eventInfo);

        /// <summary>
        /// Gets events with <paramref name="status"/>
        /// </summary>
        IReadOnlyCollection<SharedEvent> GetEvents(SharedEvent.EventStatus status);

        /// <summary>
        /// Gets the next event whose status marks it as new.
        /// </summary>
        SharedEvent GetNewEvent();

        /// <summary>
        /// error holds the failure message for the new status.
        /// </summary>
        void SetEventStatus(Guid id, SharedEvent.EventStatus status, string error);

        /// <summary>
        /// Deletes events with this status that are older than the given number of days.
        /// </summary>
        void DeleteEvents(SharedEvent.EventStatus status, int ageLimitInDays);
    }
}
