using System;
using System.Diagnostics;

namespace Elberix.Connector.Shared.DesignTime
{
	/// <summary>
	/// Progress of a long design-time operation as a task editor shows it: a log, a progress bar and
	/// the work run off the UI thread.
	/// </summary>
	public interface IOperationProgressInfo
	{
		string HeaderMessage { get; set; }

		int MaximumProgress { get; set; }

		bool IsCancelOperationSupported { get; set; }

		bool IsOperationCanceled { get; }

		bool HasOperationFailed { get; set; }

		void Run(Func<object> runMethodDelegate, Action<object> callback, Predicate<Exception> handleExceptionExternally = null, bool clearLog = true, bool closeWhenDone = true);

		void ResetStatus();

		void AutoIncreaseProgress(int max, int interval, int step);

		void IncreaseProgress(int increment);

		void IncreaseProgressToMax();

		void AddLog(SourceLevels level, string log);
	}
}
