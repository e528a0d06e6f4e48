/*
 * Takes older committed versions of flow server objects out of use, either by setting IsArchive in
 * the main version table or, when a second store is given, by copying them there and deleting them
 * from the main table. The main table is reached through the source's ITableDeclarant store and
 * the optional archive through the given ICrudStore, each via the small On/From helpers at the
 * end. SetArchiveFlag prepares the flags, Archive selects versions per object and processes them,
 * and RevertArchive brings active versions back or clears their flag.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject
{
	public class FlowServerObjectArchiver : ICanArchive
	{
		readonly IFlowServerObjectSource Source;
		readonly ICrudStore TheArchive;

		/// <summary>
		/// A null archive leaves TheArchive null, which makes Archive only set flags and
		/// RevertArchive only clear them.
		/// </summary>
		public FlowServerObjectArchiver(IFlowServerObjectSource source, ICrudStore archive = null)
		{
			Source = source;
			if (archive != null)
			{
				TheArchive = archive;
			}
		}

		public void SetArchiveFlag()
		{
			// When no row reads IsArchive false, every row in the main table is set to false; the
			// condition against a fresh Guid matches all rows.
			List<FlowServerObjectVersionRecord> onStartupExists = FromFlowServerObjectVersions(versions =>
				versions.When(v => v.IsArchive)
					.IsEqualTo(false)
					.QueryAll()
					.ToList());

			if (onStartupExists.Count == 0)
			{
				//set IsArchive for existing objects
				OnFlowServerObjectVersions(versions =>
					versions.When(v => v.VersionIdentifier)
						.IsNotEqualTo(Guid.NewGuid())
						.Set(v => v.IsArchive).To(false)
						.Execute());
			}

			if (TheArchive != null)
			{
				// Every row already in the archive store is flagged true with the same match-all
				// condition.
				OnFlowServerObjectVersionsArchive(versions =>
					versions.When(v => v.VersionIdentifier)
						.IsNotEqualTo(Guid.NewGuid())
						.Set(v => v.IsArchive).To(true)
						.Execute());
			}
		}

		public void Archive(int limit)
		{
			// The same selected list drives all steps: flag in the main table, insert into the
			// archive, then delete from the main table.
			IReadOnlyCollection<FlowServerObjectVersionRecord> limitedVersions = GetVersionsToArchive(limit);
			MarkAsArchive(limitedVersions);

			if (TheArchive != null)
			{
				MoveToArchive(limitedVersions);
				DeleteArchived(limitedVersions);
			}
		}

		public void RevertArchive()
		{
			if (TheArchive != null)
			{
				IReadOnlyCollection<FlowServerObjectVersionRecord> versions = GetVersionsToRevert();
				MoveFromArchive(versions);
				DeleteReverted(versions);
			} else
			{
				UnmarkArchived();
			}
		}

		void DeleteArchived(IReadOnlyCollection<FlowServerObjectVersionRecord> records)
		{
			foreach (var id in records)
			{
				OnFlowServerObjectVersions(versions =>
					versions.When(v => v.VersionIdentifier)
					.IsEqualTo(id.VersionIdentifier)
					.Delete());
			}
		}

		void DeleteReverted(IReadOnlyCollection<FlowServerObjectVersionRecord> records)
		{
			foreach (var id in records)
			{
				OnFlowServerObjectVersionsArchive(versions =>
					versions.When(v => v.VersionIdentifier)
					.IsEqualTo(id.VersionIdentifier)
					.Delete());
			}
		}

		IReadOnlyCollection<FlowServerObjectVersionRecord> GetVersionsToArchive(int nrOfVersions)
		{
			List<ServerFlowObject> flowServerObjects = Source.GetFlowServerObjects(false);
			var result = new List<FlowServerObjectVersionRecord>();
			foreach (var flowServerObject in flowServerObjects)
			{
				// One query per object, reading only versions not yet flagged as archived.
				List<FlowServerObjectVersionRecord> versions = FromFlowServerObjectVersions(v =>
					v.When(v2 => v2.ServerObjectIdentifier)
						.IsEqualTo(flowServerObject.Identifier)
						.And(a => a.IsArchive).IsEqualTo(false)
						.QueryAll().ToList()
					);
				result.AddRange(GetVersionsToArchive(versions, nrOfVersions));
			}
			return result;
		}

		IReadOnlyCollection<FlowServerObjectVersionRecord> GetVersionsToArchive(IReadOnlyCollection<FlowServerObjectVersionRecord> allversions, int nrOfVersions)
		{
			// Example: versions 1 to 6 pass IsCommited, nrOfVersions is 2 and version 4 is active;
			// 6 and 5 are kept as the newest, and of the rest only 1, 2 and 3 lie below the active
			// number, so those are returned. With no active version, every committed version but
			// the newest nrOfVersions is returned; with 0, Take keeps nothing.
			var activeVersion = allversions.FirstOrDefault(v => v.IsActiveVersion);
			List<FlowServerObjectVersionRecord> allCommittedVersions = allversions.Where(v => IsCommited(v.State)).ToList();
			List<FlowServerObjectVersionRecord> latestCommittedVersions = allCommittedVersions.OrderByDescending(v => v.VersionNumber).Take(nrOfVersions).ToList();
			return allCommittedVersions.Where(v => !latestCommittedVersions.Contains(v) && (activeVersion == null || v.VersionNumber < activeVersion.VersionNumber)).ToList();
		}

		IReadOnlyCollection<FlowServerObjectVersionRecord> GetVersionsToRevert()
		{
			// Only rows with IsActiveVersion true are read back from the archive; the others stay
			// there.
			return FromFlowServerObjectVersionsArchive(versions =>
					versions.When(v => v.IsActiveVersion)
						.IsEqualTo(true)
						.QueryAll()
						.ToList()
					);
		}

		bool IsCommited(ServerObjectVersionState state)
		{
			// True for every state except CheckedIn and Released.
			return state != ServerObjectVersionState.CheckedIn && state != ServerObjectVersionState.Released;
		}

		void MarkAsArchive(IReadOnlyCollection<FlowServerObjectVersionRecord> ids)
		{
			foreach (var id in ids)
			{
				OnFlowServerObjectVersions(versions =>
					versions.When(v => v.VersionIdentifier)
					.IsEqualTo(id.VersionIdentifier)
					.Set(v => v.IsArchive).To(true)
					.Execute());
			}
		}

		void MoveToArchive(IReadOnlyCollection<FlowServerObjectVersionRecord> records)
		{
			OnFlowServerObjectVersionsArchive(fso =>
			{
				fso.InsertMany(records);
			});
		}

		void MoveFromArchive(IReadOnlyCollection<FlowServerObjectVersionRecord> records)
		{
			OnFlowServerObjectVersions(fso =>
			{
				fso.InsertMany(records);
			});
		}

		void UnmarkArchived()
		{
			// Without an archive store, only active versions have their flag cleared; other
			// flagged rows keep IsArchive true.
			OnFlowServerObjectVersions(versions =>
			versions.When(v => v.IsActiveVersion).IsEqualTo(true)
			.And(v => v.IsArchive).IsEqualTo(true)
			.Set(v => v.IsArchive).To(false)
			.Execute()
			);
		}

		void OnFlowServerObjectVersions(Action<CrudTable<FlowServerObjectVersionRecord>> action)
		{
			(Source as ITableDeclarant).Store.On(action);
		}

		T FromFlowServerObjectVersions<T>(Func<CrudTable<FlowServerObjectVersionRecord>, T> func)
		{
			return (Source as ITableDeclarant).Store.From(func);
		}

		T FromFlowServerObjectVersionsArchive<T>(Func<CrudTable<FlowServerObjectVersionRecord>, T> func)
		{
			// Callers check TheArchive for null before reaching this helper and the one below.
			return TheArchive.From(func);
		}

		void OnFlowServerObjectVersionsArchive(Action<CrudTable<FlowServerObjectVersionRecord>> action)
		{
			TheArchive.On(action);
		}

	}
}
