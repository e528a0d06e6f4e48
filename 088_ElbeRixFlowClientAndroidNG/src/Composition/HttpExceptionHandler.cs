/*
 * Turns a failed request's inner exception into a TransportException that records whether the
 * failure may be temporary. HandleException tests the inner exception against each known type in
 * turn. Every handler throws, so the first match wins and the method never returns normally. An
 * exception whose inner exception matches no type is rethrown as is.
 */
using System;
using System.Net;
using System.Net.Http;
using Java.IO;
using IOException = Java.IO.IOException;
using Java.Net;
using Java.Security.Cert;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Client.Android.NG.Composition
{
  public class HttpExceptionHandler
  {
    public void HandleException(Exception exception)
    {
      // Trying the conversion to get "IsPossiblyTemporary" values.
      if (exception.InnerException is HttpRequestException httpEx)
      {
        HandleStatusException(httpEx);
      }
      if (exception.InnerException is WebException webEx)
      {
        HandleWebException(webEx);
      }
      if (exception.InnerException is ConnectException connectionException)
      {
        HandleJavaException(connectionException);
      }
      if (exception.InnerException is IOException ioException)
      {
        HandleJavaException(ioException);
      }
      if (exception.InnerException is UnknownHostException hostException)
      {
        HandleJavaException(hostException);
      }

      throw exception;
    }

    private void HandleWebException(WebException exception)
    {
      var status = exception.Status;
      // Only timeouts, keep-alive failures and closed connections count as possibly temporary; any
      // other status, such as NameResolutionFailure, gives false.
      var isIgnorableError = status == WebExceptionStatus.Timeout ||
                          status == WebExceptionStatus.KeepAliveFailure ||
                          status == WebExceptionStatus.ConnectionClosed;

      throw new TransportException(exception, exception.Message)
      {
        IsPossiblyTemporary = isIgnorableError
      };
    }

    private void HandleStatusException(HttpRequestException httpEx)
    {
      throw new TransportException(httpEx, httpEx.Message)
      {
        IsPossiblyTemporary = false
      };
    }

    private void HandleJavaException(Java.Lang.Throwable javaEx)
    {
      // The Java throwable itself is not kept; only its message is carried into the new
      // HttpRequestException.
      throw new TransportException(new HttpRequestException(javaEx.Message), javaEx.Message)
      {
        IsPossiblyTemporary = false
      };
    }
  }
}
