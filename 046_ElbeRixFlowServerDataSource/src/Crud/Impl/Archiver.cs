/*
 * Runs archiving for two kinds of stored data, executions and flow-server objects, using the
 * thresholds held in the settings. Archive builds an execution archiver over the execution
 * source's store and then a flow-server-object archiver, and runs them one after the other.
 * SetArchiveFlags builds the same two archivers but also gives each its source's Archive value,
 * then calls SetArchiveFlag on both. Both methods cast the sources to ITableDeclarant with `as`,
 * so sources that do not implement it end in a NullReferenceException.
 */
using ElbeRix.Framework.DotNet.Storage;
using Executions = ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution;
using FlowServerObjects = ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl
{
    public class Archiver
    {
        private ForArchive settings;

        /// <summary>
        /// True only while Archive is running; it is reset even if an archiver throws.
        /// </summary>
        public bool IsArchiving { get; private set; }

        public Archiver(ForArchive settings)
        {
            this.settings = settings;
            this.IsArchiving = false;
        }

        public void Archive(IExecutionSource executionSource, IFlowServerObjectSource flowServerObjectSource)
        {
            this.IsArchiving = true;

            try
            {
                // The second argument is null here, whereas SetArchiveFlags passes the declarant's
                // Archive value.
                var executionArchiver = new Executions.ExecutionArchiver((executionSource as ITableDeclarant).Store, null);
                // Executions go first; if this throws, flow-server objects are not archived in
                // this run.
                executionArchiver.Archive(this.settings.DaysSinceLastExecutionAccess);
                var flowServerObjectArchiver = new FlowServerObjects.FlowServerObjectArchiver(flowServerObjectSource, null);
                flowServerObjectArchiver.Archive(this.settings.FlowServerObjectVersionsKept);
            }
            finally
            {
                this.IsArchiving = false;
            }
        }

        public void SetArchiveFlags(IExecutionSource executionSource, IFlowServerObjectSource flowServerObjectSource)
        {
            var executionArchiver = new Executions.ExecutionArchiver((executionSource as ITableDeclarant).Store, (executionSource as ITableDeclarant).Archive);
            executionArchiver.SetArchiveFlag();
            var flowServerObjectArchiver = new FlowServerObjects.FlowServerObjectArchiver(flowServerObjectSource, (flowServerObjectSource as ITableDeclarant).Archive);
            flowServerObjectArchiver.SetArchiveFlag();
        }
    }
}
