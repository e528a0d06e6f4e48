/*
 * Keeps one TaskCounterRecord row per task execution and answers how many were recorded in a time
 * window, optionally within one bucket. Writes go through On and reads through From, both of which
 * hand the single table to the store. DeclareTables names that table to the store.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.TaskCounter {
	public class CrudTaskCounterSource : ITaskCounterSource, ITableDeclarant {
		public CrudTaskCounterSource(ICrudStore store) {
			Store = store;
		}

		#region ITableDeclarant Members

		public ICrudStore Store { get; }

		public IEnumerable<TableDeclaration> DeclareTables() {
			yield return this.Declare<TaskCounterRecord>();
		}

		#endregion

		#region IArchiveTableDeclarant Members

		public ICrudStore Archive { get; }

		/// <summary>
		/// No archive tables are declared, so nothing here is archived.
		/// </summary>
		public IEnumerable<TableDeclaration> DeclareArchives() {
			return new List<TableDeclaration>();
		}

		#endregion

		#region ITaskCounterSource Members

		/// <summary>
		/// Insert-or-replace is keyed on ExecutionIdentity, the record's primary key. Registering
		/// the same execution twice leaves one row with the latest values rather than counting it
		/// twice.
		/// </summary>
		public void EnsureTaskRegistered(ServerTaskRecord task) {
			On(taskCounter => { taskCounter.InsertOrReplace(TaskCounterRecord.FromDomain(task)); });
		}

		/// <summary>
		/// Counts rows in the half-open window [start, end). A task stamped exactly at
		/// exclusiveEndDate falls in the next window, so back-to-back windows never count it twice.
		/// </summary>
		public int CountTasks(DateTime inclusiveStartDate, DateTime exclusiveEndDate) {
			return From(taskCounter => taskCounter.When(t => t.Timestamp)
			                                      .IsGreaterThanOrEqual(inclusiveStartDate)
			                                      .And(t => t.Timestamp).IsLessThan(exclusiveEndDate)
			                                      .Count());
		}

		/// <summary>
		/// Same half-open window as above, further narrowed to rows whose Bucket equals the given
		/// value.
		/// </summary>
		public int CountTasks(DateTime inclusiveStartDate, DateTime exclusiveEndDate, int bucket) {
			return From(taskCounter => taskCounter.When(t => t.Timestamp)
			                                      .IsGreaterThanOrEqual(inclusiveStartDate)
			                                      .And(t => t.Timestamp).IsLessThan(exclusiveEndDate)
			                                      .And(t => t.Bucket).IsEqualTo(bucket)
			                                      .Count());
		}

		/// <summary>
		/// Deletes every row stamped strictly before the limit; a row stamped exactly at
		/// exclusiveLimitDate is kept.
		/// </summary>
		public void Clear(DateTime exclusiveLimitDate) {
			On(taskCounter => { taskCounter.When(t => t.Timestamp).IsLessThan(exclusiveLimitDate).Delete(); });
		}

		#endregion

		private T From<T>(Func<CrudTable<TaskCounterRecord>, T> func) {
			return Store.From(func);
		}

		private void On(Action<CrudTable<TaskCounterRecord>> action) {
			Store.On(action);
		}
	}
}
