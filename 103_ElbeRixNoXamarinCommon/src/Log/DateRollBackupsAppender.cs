/*
 * Extends the log4net rolling file appender so it deletes dated backups older than
 * MaxDateRollBackups days from the log file's directory. ActivateOptions must run first, because
 * it takes the directory and base file name from File. Each append then runs the base adjustment
 * and, at most once a day, scans files whose names contain the base name and parses a date from
 * what follows it.
 */
using log4net.Appender;
using System;
using System.Globalization;
using System.IO;

namespace ElbeRix.NoXamarinCommon.Log
{
    public class DateRollBackupsAppender : RollingFileAppender
    {
        private string MainDirectoryPath { get; set; }
        private string MainFileName { get; set; }

        private DateTime NextDeleteDate { get; set; }

        public int MaxDateRollBackups { get; set; }

        public DateRollBackupsAppender()
        {
            //set default
            NextDeleteDate = DateTime.Now;
            // -1 turns cleanup off; any other value is a number of days.
            MaxDateRollBackups = -1;
        }

        public override void ActivateOptions()
        {
            base.ActivateOptions();
            MainDirectoryPath = Path.GetDirectoryName(File);
            MainFileName = Path.GetFileName(File);
        }

        protected override void AdjustFileBeforeAppend()
        {
            base.AdjustFileBeforeAppend();

            // NextDeleteDate starts at construction time, so the first append runs a scan.
            if (MaxDateRollBackups == -1 || DateTime.Now < NextDeleteDate)
            {
                return;
            }

            // If the scan throws, NextDeleteDate stays unchanged, so cleanup is retried on the
            // next append.
            try
            {
                foreach (var file in Directory.GetFiles(MainDirectoryPath))
                {
                    var fileName = Path.GetFileName(file);

                    //file has to be around our log file
                    if (fileName.Contains(MainFileName))
                    {
                        //get stamp
                        var potentialTimeStamp = fileName.Replace(MainFileName, string.Empty);

                        // What remains after removing the base name must be at least as long as
                        // the date pattern. Its first pattern-length characters are parsed as the
                        // date, and files that don't parse are left alone.
                        if (potentialTimeStamp.Length >= base.DatePattern.Length)
                        {
                            var dateString = potentialTimeStamp.Substring(0, base.DatePattern.Length);

                            DateTime logDate;

                            //parse datetime from string
                            if (DateTime.TryParseExact(dateString,
                                base.DatePattern,
                                DateTimeFormatInfo.InvariantInfo,
                                DateTimeStyles.None, out logDate))
                            {
                                //if old
                                if (logDate < DateTime.Now.AddDays(-MaxDateRollBackups))
                                {
                                    //then delete
                                    System.IO.File.Delete(file);
                                }
                            }
                        }
                    }

                }

                //set next delete date
                NextDeleteDate = DateTime.Now.AddDays(1);
            }
            catch//only do some cleanup, no big deal if i have a problem 
            {
                //do not log it will cause re entry
            }
        }
    }
}
