/*
 * Collects walk log contexts in a list under one lock, so adding, clearing and reading can run on
 * different threads.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
	public class WalkLogger : IWalkLogger, IWalkLoggerReader
	{
		private readonly object _lock = new object();
		
		private readonly List<WalkLogContext> _walkContexts = new List<WalkLogContext>();

		public void LogInfo(WalkLogContext context)
		{
			lock (_lock)
			{
				_walkContexts.Add(context);
			}
		}

		public void Clear()
		{
			lock (_lock)
			{
				_walkContexts.Clear();
			}
		}

		public IReadOnlyList<WalkLogContext> GetLogs()
		{
			lock (_lock)
			{
				// Returns a newest-first copy: logging A, B, C gives C, B, A, and later logging
				// leaves the returned list unchanged.
				return _walkContexts.Reverse<WalkLogContext>().ToList();
			}
		}
	}
}
