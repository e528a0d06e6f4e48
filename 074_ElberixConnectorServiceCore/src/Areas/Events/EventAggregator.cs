using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Events
{
    /// <summary>
    /// Hands out one event instance per event type for this aggregator. Logged events are given a
    /// logger and a log category the first time they are created.
    /// </summary>
    public class EventAggregator:IEventAggregator
    {

        private readonly ILoggerFactory loggerFactory;

       private readonly ILogCategoryService categoryService;

        public EventAggregator(ILoggerFactory loggerFactory, ILogCategoryService categoryService)
        {
            this.loggerFactory = loggerFactory;
            this.categoryService = categoryService;
        }

        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        /// <summary>
        /// Gets an instance of an EventType, this instance is unique for each application domain and type
        /// </summary>
        /// <typeparam name="TEventType">Type of event</typeparam>
        /// <returns>A singleton instance of an event object. Instances of this class are unique to each application domain.</returns>
        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            // The lock makes creation and registration atomic, so concurrent first calls share a
            // single instance.
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existingEvent))
                {
                    var newEvent = new TEventType();

                    // Category registration and logger wiring happen only once per type, when the
                    // instance is first created.
                    if (newEvent is ILoggedEvent loggedEventBase)
                    {
                        this.categoryService.AddCategory<TEventType>("Event - " + typeof(TEventType).Name);
                        loggedEventBase.Logger = loggerFactory.CreateLogger<TEventType>();
                    }

                    events[typeof(TEventType)] = newEvent;

                    return newEvent;
                }
                return (TEventType)existingEvent;
            }
        }
    }
}
