/*
 * Writes walk log lines to a disk log, one line per LogInfo call. Each line holds the event
 * timestamp to milliseconds, the elapsed time, the session login and the job's name path. The
 * writer is obtained once per logger from the configured walk logging path and maximum size. The
 * name path joins the titles of all ancestor jobs, root first, with ">". A job without a title
 * falls back to its workflow identity.
 */
using System;
using System.Text;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.DotNet.Log;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
	public class SimpleJobDiskWalkLogger : IWalkLogger
	{
		private readonly IWebSession _session;
		private readonly Job _job;
		private readonly ILogWriter _writer;

		public SimpleJobDiskWalkLogger(IWebSession session, Job job)
		{
			_session = session;
			_job = job;
			_writer = SimpleDiskEventLogger.GetLogger(CommonWebConfiguration.WalkLoggingPath, CommonWebConfiguration.WalkLogMaxSize, 10);
		}

		public void LogInfo(WalkLogContext context)
		{
			// Example line: [2024-01-05 09:30:12.045][120ms][someLogin][Order>Approval]: text. The
			// login is read from the session at log time, not at construction.
			_writer.LogEvent($"[{context.DateTime:yyyy-MM-dd HH:mm:ss.fff}][{context.Time}ms][{_session.CurrentFlowSession.Login}][{GetNameOfJob()}]: {context.Info}");
		}

		private string GetNameOfJob()
		{
			// A top-level job logs only its own name, with no separator.
			if (_job.ParentJob == null)
			{
				return _job.Title ?? _job.WorkflowIdentity.ToString();
			}


			var sb = new StringBuilder();
			// Ancestors come root first. For a job under "Approval" under "Order", the loop
			// appends "Order>Approval>" before the job's own name.
			foreach (string name in GetNameOfParent(_job.ParentJob))
			{
				sb.Append(name);
				sb.Append(">");
			}

			sb.Append(_job.Title ?? _job.WorkflowIdentity.ToString());

			return sb.ToString();
		}

		/// <summary>
		/// Recursion reaches the root before yielding, so names are yielded from the outermost job
		/// down to the job passed in.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<string> GetNameOfParent(Job job)
		{
			if (job.ParentJob != null)
			{
				foreach (var parentJobName in GetNameOfParent(job.ParentJob))
				{
					yield return parentJobName;
				}
			}

			yield return job.Title ?? job.WorkflowIdentity.ToString();
		}
	}
}
