using System;
using Microsoft.AppCenter.Crashes;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
  ///<summary>
  /// Logs data, that is catch within catch-statements.
  ///</summary>
  public class AppCenterExceptionCaughtLogger : IExceptionCaughtLogger
  {
    /// <summary>
    /// The decorated logger, which still receives every exception.
    /// </summary>
    private readonly IExceptionCaughtLogger _inner;

    public AppCenterExceptionCaughtLogger(IExceptionCaughtLogger inner)
    {
      _inner = inner;
    }

    public void Caught(Exception exception)
    {
      // The wrapped logger runs first, so local logging still happens if the crash service call
      // throws.
      _inner.Caught(exception);

      Crashes.TrackError(exception);

      // Log inner exception separately because it is not combined with the given exception properly.
      if (exception.InnerException != null)
      {
        Crashes.TrackError(exception.InnerException);
      }
    }
  }
}
