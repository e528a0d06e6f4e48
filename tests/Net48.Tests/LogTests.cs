/*
 * Checks that the logger's daily rolling file moves yesterday's entries to a date-suffixed backup
 * at midnight and removes an older backup. The test sets the appender's clock through the static
 * `Clock.Current` before each write, so one run crosses midnight.
 */
using ElbeRix.Framework.DotNet.Log;
using log4net;
using log4net.Appender;

namespace Net48.Tests;

public class LogTests
{
    /// <summary>
    /// The appender's clock (set in App.config), so the test decides which day it is.
    /// </summary>
    public sealed class Clock : RollingFileAppender.IDateTime
    {
        /// <summary>
        /// Static, so the appender's clock instance and the test share one value. Every read of
        /// `Now` sees whatever the test last assigned.
        /// </summary>
        public static DateTime Current;
        public DateTime Now => Current;
    }

    [Fact]
    public void LoggerRollsItsFileOverByDateAndDeletesOldBackups()
    {
        var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        // This is an old backup seeded in advance. The assertion below expects exactly two files,
        // so the roll-over must delete this one.
        File.WriteAllText(Path.Combine(folder, "flow.log20200101"), "old");
        var yesterday = DateTime.Today.AddDays(-1).ToString("yyyyMMdd");
        Clock.Current = DateTime.Today.AddDays(-1).AddHours(9);

        var logger = new Log4NetLogger();
        logger.LogInfo("before midnight");
        // Moving the clock into today makes this write roll the file over. For example,
        // yesterday's entry ends up in "flow.log" plus yesterday's yyyyMMdd suffix.
        Clock.Current = DateTime.Today.AddHours(9);
        logger.LogError("after midnight");
        // Shutdown closes the appenders, so the files can be listed and read.
        LogManager.GetRepository(typeof(Log4NetLogger).Assembly).Shutdown();

        Assert.Equal(new[] { "flow.log", "flow.log" + yesterday }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal("INFO before midnight", File.ReadAllText(Path.Combine(folder, "flow.log" + yesterday)).Trim());
        Assert.Equal("ERROR after midnight", File.ReadAllText(Path.Combine(folder, "flow.log")).Trim());
    }
}
