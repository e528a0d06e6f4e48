namespace ElbeRix.Framework.Diagnostic
{
    public enum OperationProgressSourceLevels
    {
        /// <summary>
        /// All is -1, which sets every bit and so passes any mask test.
        /// </summary>
        All = -1,
        Off = 0,
        /// <summary>
        /// A message that is always shown: like All, it passes every mask.
        /// </summary>
        LogAlways = All,
        /// <summary>
        /// Each level adds one bit to the one below it, for example Warning 7 = Error 3 | 4, so a
        /// mask includes all more severe levels.
        /// </summary>
        Critical = 1,
        Error = 3,
        Warning = 7,
        Information = 15,
        Verbose = 31,
        /// <summary>
        /// Tracing bits sit above the severity bits, so they combine with any level without
        /// overlap.
        /// </summary>
        ActivityTracing = 0xff00,
    }
}
