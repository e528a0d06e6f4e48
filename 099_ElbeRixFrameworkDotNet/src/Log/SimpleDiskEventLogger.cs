/*
 * Appends log lines to walk.log in a chosen folder and rolls the file into numbered backups once
 * it reaches a size limit. GetLogger normalizes the folder and returns one shared instance for
 * each full file path. LogEvent serializes appends on that instance's lock and rolls over before
 * writing when needed.
 */
using System;
using System.Collections.Concurrent;
using System.IO;

namespace ElbeRix.Framework.DotNet.Log
{
    /// <summary>
    /// Appends each event as a line to walk.log in a folder ("~" is the application's folder); past
    /// the size limit the file is rolled over to walk.log.1 … walk.log.N (the oldest dropped). One
    /// writer per folder.
    /// </summary>
    public class SimpleDiskEventLogger : ILogWriter
    {
        /// <summary>
        /// Paths that differ only in case share one writer. GetOrAdd keeps the limits of the first
        /// call for a path.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SimpleDiskEventLogger> Loggers = new ConcurrentDictionary<string, SimpleDiskEventLogger>(StringComparer.OrdinalIgnoreCase);

        private readonly string path;
        private readonly long maxSize;
        private readonly int maxFiles;
        private readonly object sync = new object();

        private SimpleDiskEventLogger(string path, long maxSize, int maxFiles)
        {
            this.path = path;
            this.maxSize = maxSize;
            this.maxFiles = maxFiles;
        }

        public static ILogWriter GetLogger(string folder, long maxSize, int maxFiles)
        {
            folder = folder.Replace('\\', '/');
            if (folder.StartsWith("~"))
            {
                // For example, "~/logs" becomes the application's base directory combined with
                // "logs".
                folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder.TrimStart('~', '/'));
            }
            return Loggers.GetOrAdd(Path.GetFullPath(Path.Combine(folder, "walk.log")), p => new SimpleDiskEventLogger(p, maxSize, maxFiles));
        }

        public void LogEvent(string message)
        {
            lock (sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // A maxSize of zero or less disables rollover. The check comes before the append,
                // so the file can pass the limit by one message.
                if (maxSize > 0 && File.Exists(path) && new FileInfo(path).Length >= maxSize)
                {
                    RollOver();
                }
                File.AppendAllText(path, message + Environment.NewLine);
            }
        }

        private void RollOver()
        {
            // With maxFiles 3: .3 is deleted, .2 moves to .3 and .1 to .2, then walk.log becomes
            // .1.
            File.Delete($"{path}.{maxFiles}");
            for (var i = maxFiles - 1; i >= 1; i--)
            {
                if (File.Exists($"{path}.{i}"))
                {
                    File.Move($"{path}.{i}", $"{path}.{i + 1}");
                }
            }
            File.Move(path, $"{path}.1");
        }
    }
}
