using System;
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
	/// <summary>
	/// Progress callbacks for one suitcase download. Exactly one of Finished, Failed or Cancelled
	/// ends a run.
	/// </summary>
	public interface ISuitcaseDownloadDelegate
	{
		void DownloadStarted(int totalCount);

		/// <param name="index">A continuously incrementing index that shows how many downloads are complete.</param>
		void DownloadPartiallyCompleted(int index);

		void DownloadFinished(DateTime lastSync);

		void DownloadFailed(FlowFailure message);

		/// <summary>
		/// Null means there was no earlier sync to fall back to.
		/// </summary>
		void DownloadCancelled(DateTime? previousDate);
	}
}
