using System;

namespace ElbeRix.Framework.ErrorHandling
{
    /// <summary>
    /// Told of an exception before it reaches the caller, e.g. to log it or to show it.
    /// </summary>
    public interface IExceptionHandler
    {
        void Handle(Exception exception);
    }
}
