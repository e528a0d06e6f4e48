/*
 * Stores workflow events and their per-name configurations in an ICrudStore, mapping between the
 * shared domain objects and EventRecord and EventConfigurationRecord table rows. DeclareTables
 * names both row types so their tables can be declared to the store, and DeclareArchives returns
 * an empty list, so no archive tables are declared. Every public method wraps its work in a lambda
 * passed to one of four private helpers, which hand it to Store.From for reads or Store.On for
 * writes.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Event
{
    public class CrudEventSource : IEventSource, ITableDeclarant
    {
        public CrudEventSource(ICrudStore store)
        {
            Store = store;
        }

        public ICrudStore Store { get; }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<EventRecord>();
            yield return this.Declare<EventConfigurationRecord>();
        }

        public ICrudStore Archive { get; }

        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        public IReadOnlyCollection<SharedEventConfiguration> GetEventConfigurations()
        {
            return this.FromEventConfiguration(events => events.ConvertAll(e => e.ToDomain()));
        }

        public void SetEventConfiguration(SharedEventConfiguration config)
        {
            // EventConfigurationRecord is keyed on EventName, so saving a configuration under an
            // existing name replaces the stored one.
            this.OnEventConfiguration(events => events.InsertOrReplace(EventConfigurationRecord.FromDomain(config)));
        }

        public void RegisterEvent(SharedEvent eventInfo)
        {
            this.OnEvent(events => events.InsertOrReplace(EventRecord.FromDomain(eventInfo)));
        }

        public IReadOnlyCollection<SharedEvent> GetEvents(SharedEvent.EventStatus status)
        {
            return this.FromEvent(events => events.When(e => e.Status).IsEqualTo(status).ConvertAll(e => e.ToDomain()));
        }

        public SharedEvent GetNewEvent()
        {
            // Looks only at rows still in Registered status; what comes back for zero or several
            // such rows depends on ConvertSingle.
            return this.FromEvent(events => events.When(e => e.Status).IsEqualTo(SharedEvent.EventStatus.Registered).ConvertSingle(e => e.ToDomain()));
        }

        public void SetEventStatus(Guid id, SharedEvent.EventStatus status, string error)
        {
            this.OnEvent(events => events.When(e => e.Id).IsEqualTo(id).Set(e => e.Status).To(status).Set(e => e.Error).To(error).Execute());
        }

        public void DeleteEvents(SharedEvent.EventStatus status, int ageLimitInDays)
        {
            // The cutoff is local time now minus ageLimitInDays, and a row is removed only if it
            // has the given status and a Timestamp before the cutoff; with a limit of 30, an event
            // stamped 31 days ago goes and one stamped 29 days ago stays.
            this.OnEvent(es => es.When(e => e.Status).IsEqualTo(status).And(er => er.Timestamp).IsLessThan(DateTime.Now.AddDays(-ageLimitInDays)).Delete());
        }

        private T FromEvent<T>(Func<CrudTable<EventRecord>, T> func)
        {
            return this.Store.From(func);
        }

        private T FromEventConfiguration<T>(Func<CrudTable<EventConfigurationRecord>, T> func)
        {
            return this.Store.From(func);
        }

        private void OnEvent(Action<CrudTable<EventRecord>> action)
        {
            this.Store.On(action);
        }

        private void OnEventConfiguration(Action<CrudTable<EventConfigurationRecord>> action)
        {
            this.Store.On(action);
        }
    }
}
