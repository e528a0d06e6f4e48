using System;

namespace ElbeRix.Framework.Util
{
  public static class ExceptionExtensions
  {
    #region Public methods and operators

    /// <summary>
    /// Returns the message of this exception concatenated with all messages of the inner exceptions.
    /// Inner messages are separated by Environment.NewLine.
    /// </summary>
    /// <returns>all messages of this exception and its inner exceptions as a single string.</returns>
    public static string AllMessages(this Exception exception)
    {
      return AllMessages(exception, Environment.NewLine);
    }

    /// <summary>
    /// Returns the message of this exception concatenated with all messages of inner exceptions.
    /// </summary>
    /// <param name="innerMessageSeparator">the separator to use between inner messages.</param>
    /// <returns>all messages of this exception and its inner exceptions as a single string.</returns>
    public static string AllMessages(this Exception exception, string innerMessageSeparator)
    {
      // A null exception throws NullReferenceException here. An exception that was never thrown
      // has a null StackTrace, which concatenates as empty text, leaving a bare " at ".
      string message = exception.Message + " at " + exception.StackTrace;
      // Follows only the InnerException chain, outermost first, and stops at the first null inner
      // exception.
      for (Exception ex = exception; ex.InnerException != null; ex = ex.InnerException)
      {
        string innerMessage = ex.InnerException.Message + " at " + ex.InnerException.StackTrace;
        message += innerMessageSeparator + "InnerException: " + innerMessage;
      }

      return message;
    }

    #endregion
  }
}
