/*
 * Binds a store to typed accessors for the execution info, handover role and received execution
 * tables, forwarding queries to the store's From and actions to its On. Only FromExecutionInfo can
 * also read an optional archive store; every other member works on the main store alone.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    class ExecutionOnFrom
    {
        ICrudStore Store;
        /// <summary>
        /// Stays null unless a second store is passed; ExecutionArchiver builds its instances with
        /// one store each.
        /// </summary>
        ICrudStore Archive;

        internal ExecutionOnFrom(ICrudStore store, ICrudStore archive = null)
        {
            Store = store;
            if (archive != null)
            {
                Archive = archive;
            }
        }

        /// <summary>
        /// With withArchive set and an archive present, archive rows are appended after the main
        /// store's rows, without merging or deduplication.
        /// </summary>
        internal List<ServerExecutionInfo> FromExecutionInfo(Func<CrudTable<ExecutionInfoRecord>, List<ServerExecutionInfo>> func, bool withArchive = false)
        {
            List<ServerExecutionInfo> result = Store.From(func);
            if (withArchive && Archive != null)
            {
                Archive.From(func);
                result.AddRange(Archive.From(func));
            }
            return result;
        }

        internal T SingleOrUntypedFromExecutionInfo<T>(Func<CrudTable<ExecutionInfoRecord>, T> func)
        {
            return Store.From(func);
        }

        internal T FromHandoverRole<T>(Func<CrudTable<HandoverRoleRecord>, T> func)
        {
            return Store.From(func);
        }

        internal T FromReceivedExecution<T>(Func<CrudTable<ReceivedExecutionRecord>, T> func)
        {
            return Store.From(func);
        }

        internal void OnHandoverRole(Action<CrudTable<HandoverRoleRecord>> action)
        {
            Store.On(action);
        }

        internal void OnExecutionInfo(Action<CrudTable<ExecutionInfoRecord>> action)
        {
            Store.On(action);
        }

        internal void OnReceivedExecution(Action<CrudTable<ReceivedExecutionRecord>> action)
        {
            Store.On(action);
        }
    }
}
