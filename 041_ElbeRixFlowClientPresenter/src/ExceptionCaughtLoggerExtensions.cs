/*
 * Wraps calls so that any exception goes to the logger instead of propagating. Try and TryAsync
 * pass the result through IfNotNull and return an empty maybe when an exception is caught.
 * TryAction only logs and swallows.
 */
namespace ElbeRix.Flow.Client.Presenter
{
  using Flow.Client.Presenter;
  using ElbeRix.Framework.Util;
  using System;
  using System.Threading.Tasks;

  public static class ExceptionCaughtLoggerExtensions
  {
    public static IMaybe<T> Try<T>(this IExceptionCaughtLogger logger, Func<T> func)
    {
      try {
        return func().IfNotNull();
      }
      catch (Exception e) {
        logger.Caught(e);
        return Actually.No<T>();
      }
    }

    public static void TryAction(this IExceptionCaughtLogger logger, Action action)
    {
      try {
        action.Invoke();
      }
      catch (Exception e) {
        logger.Caught(e);
      }
    }

    /// <summary>
    /// The await sits inside the try, so faults from the awaited task are caught as well as
    /// synchronous throws from func.
    /// </summary>
    public static async Task<IMaybe<T>> TryAsync<T>(this IExceptionCaughtLogger logger, Func<Task<T>> func)
    {
      try {
        return (await func()).IfNotNull();
      }
      catch (Exception e) {
        logger.Caught(e);
        return Actually.No<T>();
      }
    }
  }
}
