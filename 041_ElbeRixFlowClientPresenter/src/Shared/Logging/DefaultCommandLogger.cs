using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Client.Presenter.Shared.Logging
{
    /// <summary>
    /// Keeps the newest entries first and at most 1000 rows. The list is locked while it is
    /// changed or copied, as calls come from several threads.
    /// </summary>
    public class DefaultCommandLogger : ICommandLogger
    {
        private const int MaximumRows = 1000;

        private readonly LinkedList<CommandLogData> _logData = new LinkedList<CommandLogData>();

        public string GetLogData()
        {
            var stringBuilder = new StringBuilder();
            var rows = LogData();
            // The header's count comes from the same copy that is listed, so the two always match.
            stringBuilder.AppendLine($"#LOG DATA OF {rows.Count} ROWS");
            foreach (var row in rows)
            {
                // The "O" round-trip format keeps the full time stamp, including fractions of a
                // second.
                stringBuilder.AppendLine($"[{row.TimeStamp:O}] Target [{row.Target}] - Method [{row.Method}]");
            }
            return stringBuilder.ToString();
        }

        public IReadOnlyList<CommandLogData> LogData() { lock (_logData) return _logData.ToList(); }

        /// <summary>
        /// Any failure while logging is swallowed so logging never breaks the caller.
        /// </summary>
        public void Log(CommandLogData data)
        {
            try
            {
                lock (_logData)
                {
                    _logData.AddFirst(data);

                    // Only one row is added per call, so removing one row keeps the count at 1000.
                    if (_logData.Count > MaximumRows)
                    {
                        _logData.RemoveLast();
                    }
                }
            }
            catch { }
        }
    }
}
