/*
 * Asks the runtime server to pack one suitcase and then fills a storage area with the listed
 * files, reporting progress to an optional delegate. Each Guid not yet stored is fetched into a
 * temporary entry and renamed into place afterwards, so a partly written file never sits under a
 * real key. Progress counters are volatile so another thread can poll them while the download
 * runs. CancelDownload sets a flag that is checked after every file. A completed pass returns a
 * SuitcaseContents over the same storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Interfaces;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Util.Capabilities;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
	public class SuitcaseDownloadOperation
	{
		private const string TEMP_FILE_NAME = "temp";

		private readonly SharedSuitcase suitcase;
		private readonly IPersistentStorage storage;
		private readonly IRuntimeServer<Guid> server;

		private readonly Guid sittingKey;
		private readonly SharedExternalCredential[] credentials;
		private readonly IPackingKit packingKit;
		private readonly bool allowSQLiteTables;

		/// <summary>
		/// This field is written by the downloading thread and read by pollers. Volatile keeps each
		/// read current, but the two counters are not updated together atomically.
		/// </summary>
		private volatile int totalFileCount = 0;
		private volatile int currentFileIndex = 0;

		internal SuitcaseDownloadOperation(SharedSuitcase suitcase, IPersistentStorage storage, Guid sittingKey, IRuntimeServer<Guid> server, IEnumerable<SharedExternalCredential> credentials, IPackingKit packingKit, bool allowSQLiteTables)
		{
			this.storage = storage;
			this.sittingKey = sittingKey;
			this.suitcase = suitcase;
			this.server = server;
			// The credentials are copied to an array so the enumerable is walked once and the same
			// set goes with every request.
			this.credentials = credentials.ToArray();
			this.packingKit = packingKit;
			this.allowSQLiteTables = allowSQLiteTables;
		}

		public Guid SuitcaseIdentifier
		{
			get { return this.suitcase.Identifier; }
		}

		public int TotalFileCount
		{
			get
			{
				return this.totalFileCount;
			}
		}

		public int CurrentFileIndex
		{
			get
			{
				return this.currentFileIndex;
			}
		}

		/// <summary>
		/// Returns null on a server-reported failure or on cancellation. Exceptions thrown while
		/// packing are reported to the delegate and then rethrown.
		/// </summary>
		public SuitcaseContents Download(ISuitcaseDownloadDelegate downloadDelegateOrNull, TimeMeasurement timeMeasurement, DateTime? previousDate)
		{
			FlowServerResponse<SharedSuitcaseInstance> result;
			try
			{
				result = this.server.PackSuitcase(this.sittingKey, this.suitcase.Identifier, this.credentials, this.allowSQLiteTables, timeMeasurement);
			}
			catch (TransportException tex)
			{
				// A transport error is reported as a client time-out failure carrying the
				// exception message.
				downloadDelegateOrNull.Do(x => x.DownloadFailed(new FlowClientFailure
				{
					Reason = FlowClientFailureReason.TimeOut,
					DetailText = tex.Message
				}));
				throw;
			}
			catch (Exception ex)
			{
				// Any other exception is reported as the server being unavailable.
				downloadDelegateOrNull.Do(x => x.DownloadFailed(new FlowServerFailure
				{
					Reason = FlowServerFailureReason.ServerUnavailable,
					DetailText = ex.Message
				}));
				throw;
			}
			if(result.IsSuccess)
			{
				var instance = result.Result;
				//Clear storage when no previous contents are kept
				if (previousDate == null)
					storage.DeleteAll();

				// The total is published before any file is fetched, so pollers see the
				// denominator first.
				totalFileCount = instance.Inventory.Count;
				downloadDelegateOrNull.Do(x => x.DownloadStarted(instance.Inventory.Count));
				var index = 0;
				foreach (var identity in instance.Inventory)
				{
					// Files already in storage, for example ones kept from a previous fill, are
					// skipped. A failed fetch is swallowed inside TryDownloadOne, so the loop
					// continues and that file stays missing, which IsFullyDownloaded later
					// reveals.
					if (!storage.ContainsEntry(identity.ToShortGuid()))
						TryDownloadOne(identity, instance.SuitcaseIdentifier, instance.InstanceIdentifier, timeMeasurement);
					// currentFileIndex is set to the zero-based index, while the delegate receives
					// ++index as the count done. With three files, the last values are 2 and 3.
					currentFileIndex = index;
					if (CancellationRequested)
					{
						downloadDelegateOrNull.Do(x => x.DownloadCancelled(previousDate));
						return null;
					}
					downloadDelegateOrNull.Do(x => x.DownloadPartiallyCompleted(++index));
				}
				var contents = new SuitcaseContents(suitcase, instance, storage, packingKit);
				// Checked again after the loop, so a cancel that arrives after the last file still
				// returns null instead of contents.
				if (CancellationRequested)
				{
					downloadDelegateOrNull.Do(x => x.DownloadCancelled(previousDate));
					return null;
				}
				downloadDelegateOrNull.Do(x => x.DownloadFinished(contents.FillDate));
				return contents;
			}
			downloadDelegateOrNull.Do(x => x.DownloadFailed(result.Failure));
			return null;
		}

		public void CancelDownload()
		{
			CancellationRequested = true;
		}

		#region Download Operations

		public bool CancellationRequested { get; private set; }


		/// <summary>
		/// Any exception is swallowed, so one bad file does not stop the rest of the suitcase.
		/// </summary>
		private void TryDownloadOne(Guid identity, Guid suitcaseIdentifier, Guid suitcaseInstanceIdentifier, TimeMeasurement timeMeasurement)
		{
			try
			{
				// Removes a temp entry left by an earlier failed attempt before writing the new
				// one.
				storage.DeleteEntry(TEMP_FILE_NAME);
				server.GetSuitcaseTreasure(sittingKey, suitcaseIdentifier, suitcaseInstanceIdentifier, identity,
				                           stream => storage.WriteEntry(TEMP_FILE_NAME, s2 => stream.CopyTo(s2)), timeMeasurement);
				// The rename to the short-guid key only happens after the whole stream has been
				// copied. If the fetch throws, no entry under the real key is created.
				storage.RenameEntry(TEMP_FILE_NAME, identity.ToShortGuid());
			}
			catch
			{
				//This may happen because of HTTP timeout, etc. We'll try again later.
			}
		}

		#endregion
	}
}
