using System;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    /// <summary>
    /// No app on the device can show what was asked for (e.g. no browser, no viewer for a file).
    /// </summary>
    public class MissingActivityException : Exception
    {
        public MissingActivityException(string message) : base(message) { }
    }

    /// <summary>
    /// The user refused a permission the action needs.
    /// </summary>
    public class PermissionException : Exception
    {
        public PermissionException(string message) : base(message) { }
    }
}
