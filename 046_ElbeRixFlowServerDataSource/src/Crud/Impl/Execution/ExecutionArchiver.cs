/*
 * Moves old workflow executions out of a source store across three tables that share a handover
 * identity: execution info, handover roles and received executions. Archive takes a day count and
 * selects execution info rows created before now minus that many days. It marks those rows and
 * their linked rows with IsArchive true, and when an archive store was given it copies them there
 * and then deletes them from the source. SetArchiveFlag sets the IsArchive column in bulk, to
 * false across the source tables when no source execution info row has it false, and to true
 * across every table of the archive store.
 */
using ElbeRix.Flow.Communication.DC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    public class ExecutionArchiver : ICanArchive
    {
        private ExecutionOnFrom OnFrom { get; }
        /// <summary>
        /// Null when the constructor got no archive store; then SetArchiveFlag only touches the
        /// source, and Archive only marks rows, copying and deleting nothing.
        /// </summary>
        private ExecutionOnFrom ArchiveOnFrom { get; }

        public ExecutionArchiver(ICrudStore source, ICrudStore archive = null)
        {
            OnFrom = new ExecutionOnFrom(source);
            if (archive != null)
            {
                ArchiveOnFrom = new ExecutionOnFrom(archive);
            }
        }

        public void SetArchiveFlag()
        {
            // Counts unarchived execution info rows in the source; the source is reset to false
            // only when that count is zero, which includes an empty table.
            if (OnFrom.SingleOrUntypedFromExecutionInfo(
                itm => itm.When(v => v.IsArchive)
                .IsEqualTo(false)
                .QueryAll()
                .ToList()).Count == 0)
            {
                OnFrom.OnExecutionInfo(execution =>
                {
                    // A freshly generated Guid matches no stored identity in practice, so this
                    // condition turns the update into one over every row of the table.
                    execution.When(v => v.ExecutionIdentity)
                        .IsNotEqualTo(Guid.NewGuid())
                        .Set(v => v.IsArchive)
                        .To(false)
                        .Execute();
                });
                // Handover roles and received executions are filtered the same way, on their
                // handover identity.
                OnFrom.OnHandoverRole(execution =>
                {
                    execution.When(v => v.HandoverIdentity)
                        .IsNotEqualTo(Guid.NewGuid())
                        .Set(v => v.IsArchive)
                        .To(false)
                        .Execute();
                });
                OnFrom.OnReceivedExecution(execution =>
                {
                    execution.When(v => v.HandoverIdentity)
                        .IsNotEqualTo(Guid.NewGuid())
                        .Set(v => v.IsArchive)
                        .To(false)
                        .Execute();
                });
            }

            // Everything held in the archive store is flagged as archived, whether or not the
            // source step above ran.
            if (ArchiveOnFrom != null)
            {
                ArchiveOnFrom.OnExecutionInfo(execution =>
                {
                    execution.When(v => v.ExecutionIdentity)
                        .IsNotEqualTo(Guid.NewGuid())
                        .Set(v => v.IsArchive)
                        .To(true)
                        .Execute();
                });
                ArchiveOnFrom.OnHandoverRole(execution =>
                {
                    execution.When(v => v.HandoverIdentity)
                        .IsNotEqualTo(Guid.NewGuid())
                        .Set(v => v.IsArchive)
                        .To(true)
                        .Execute();
                });
                ArchiveOnFrom.OnReceivedExecution(execution =>
                {
                    execution.When(v => v.HandoverIdentity)
                        .IsNotEqualTo(Guid.NewGuid())
                        .Set(v => v.IsArchive)
                        .To(true)
                        .Execute();
                });
            }
        }

        /// <summary>
        /// Example: limit 30 run at noon gives a cutoff of noon local time 30 days earlier; rows
        /// created at or after that instant stay, since the comparison is strictly less than.
        /// </summary>
        public void Archive(int limit)
        {
            //liefert alle Ausführungen die Archiviert werden müssen
            var borderDate = DateTime.Now.AddDays(-limit);

            // This identity list, taken once, drives the handover role and received execution
            // steps in marking, copying and deleting, while execution info rows are chosen again
            // by the same cutoff.
            List<Guid> archivableHandoverIdentities = OnFrom
                .SingleOrUntypedFromExecutionInfo(
                    executions =>
                        executions.When(e => e.CreationDate)
                        .IsLessThan(borderDate)
                        .QueryAll()
                        .Select(itm => itm.HandoverIdentity).ToList());

            //Archivierbare markieren
            MarkAsArchive(borderDate, archivableHandoverIdentities);

            // Marking runs first, so copied rows already carry IsArchive true, and copying
            // precedes deleting so no row is removed before its copy is inserted.
            if (ArchiveOnFrom != null)
            {
                //Archivierbare in Archiv auslagern
                MoveToArchive(borderDate, archivableHandoverIdentities);

                // Alle Ausführungen löschen, die im Archiv vorkommen
                DeleteArchived(borderDate, archivableHandoverIdentities);
            }
        }

        /// <summary>
        /// Deletes only the rows selected for copying in this call.
        /// </summary>
        private void DeleteArchived(DateTime borderDate,
            IReadOnlyCollection<Guid> archivableHandoverIdentities)
        {
            // Execution info rows are chosen by the cutoff date in a single statement; only the
            // linked tables need the identity list.
            OnFrom.OnExecutionInfo(
                exe => exe.When(e => e.CreationDate)
                .IsLessThan(borderDate)
                .Delete());

            for (int i = 0; i < archivableHandoverIdentities.Count; i += 100)
            {
                // With 250 identities the batches are items 0–99, 100–199 and 200–249; a count of
                // zero skips the loop.
                var buffer = archivableHandoverIdentities.Skip(i).Take(100).ToList();

                OnFrom.OnHandoverRole(
                    exe => exe.When(e => e.HandoverIdentity)
                    .IsEqualToAny(buffer)
                    .Delete());

                OnFrom.OnReceivedExecution(
                    exe => exe.When(e => e.HandoverIdentity)
                    .IsEqualToAny(buffer)
                    .Delete());
            }
        }

        /// <summary>
        /// Markiert alle Elemente die archiviert werden müssen als solche
        /// </summary>
        /// <param name="borderDate"></param>
        /// <param name="archivableHandoverIdentities"></param>
        private void MarkAsArchive(DateTime borderDate,
            IReadOnlyCollection<Guid> archivableHandoverIdentities)
        {
            // Execution info is marked by the same date condition that Archive used to collect the
            // identities, so both selections line up.
            OnFrom.OnExecutionInfo(exe => exe.When(e => e.CreationDate)
                .IsLessThan(borderDate)
                .Set(v => v.IsArchive)
                .To(true)
                .Execute());

            //Wegen sql-limit in einzelnen Abfragen muss alles in 100er blöcken
            //abgearbeitet werden
            for (int i = 0; i < archivableHandoverIdentities.Count; i += 100)
            {
                var buffer = archivableHandoverIdentities.Skip(i).Take(100);

                // Linked rows are matched by handover identity, each statement carrying at most
                // 100 values.
                OnFrom.OnHandoverRole(handovers => handovers
                    .When(h => h.HandoverIdentity)
                    .IsEqualToAny(buffer)
                    .Set(v => v.IsArchive)
                    .To(true)
                    .Execute());

                OnFrom.OnReceivedExecution(received => received
                    .When(r => r.HandoverIdentity)
                    .IsEqualToAny(buffer)
                    .Set(v => v.IsArchive)
                    .To(true)
                    .Execute());
            }
        }

        /// <summary>
        /// Verschiebt ins Archiv
        /// </summary>
        /// <param name="borderDate"></param>
        /// <param name="archivableHandoverIdentities"></param>
        private void MoveToArchive(DateTime borderDate,
            IReadOnlyCollection<Guid> archivableHandoverIdentities)
        {
            // Reads the source rows inside the archive store's action and inserts them with one
            // InsertMany; the source rows stay until DeleteArchived.
            ArchiveOnFrom.OnExecutionInfo(outer =>
            {
                outer.InsertMany(OnFrom.SingleOrUntypedFromExecutionInfo(
                    inner => inner.When(e => e.CreationDate)
                    .IsLessThan(borderDate)
                    .QueryAll()
                    .ToList()));
            });

            for (int i = 0; i < archivableHandoverIdentities.Count; i += 100)
            {
                // Materialised with ToList so the same batch feeds both linked-table copies below.
                var buffer = archivableHandoverIdentities.Skip(i).Take(100).ToList();

                ArchiveOnFrom.OnHandoverRole(outer =>
                {
                    // Identities go into IN queries in the same 100-item batches used when
                    // marking.
                    outer.InsertMany(OnFrom.FromHandoverRole(
                        inner => inner.When(h => h.HandoverIdentity)
                        .IsEqualToAny(buffer)
                        .QueryAll()
                        .ToList()));
                });

                ArchiveOnFrom.OnReceivedExecution(outer =>
                {
                    outer.InsertMany(OnFrom.FromReceivedExecution(
                        inner => inner.When(r => r.HandoverIdentity)
                        .IsEqualToAny(buffer)
                        .QueryAll()
                        .ToList()));
                });
            }
        }
    }
}
