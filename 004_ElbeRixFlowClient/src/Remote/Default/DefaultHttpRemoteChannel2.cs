/*
 * Blocking HTTP channel that waits on the task-based request-stream and response calls and turns
 * failures into TransportException. Waiting on a task result throws an AggregateException, so the
 * handler inspects its inner exception. An HttpRequestException or WebException becomes a
 * TransportException, and anything else is rethrown as caught.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Flow.Client.Remote.Default
{
    public class DefaultHttpRemoteChannel2 : HttpRemoteChannel
    {
        public DefaultHttpRemoteChannel2(string serverAddress, bool forcePostParametersAsHeaders = false)
            : base(serverAddress, forcePostParametersAsHeaders)
        { }

        protected override HttpWebResponse GetHttpWebResponse(HttpWebRequest request)
        {
            try
            {
                // Result blocks until the response arrives. A failure shows up as an
                // AggregateException wrapping the real error, which HandleException unwraps.
                return (HttpWebResponse) request.GetResponseAsync().Result;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        protected override Stream GetHttpRequestStream(HttpWebRequest request)
        {
            try
            {
                // Only AggregateException is caught here, so any other exception leaves this
                // method unchanged.
                return request.GetRequestStreamAsync().Result;
            }
            catch (AggregateException ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Always throws. The checks run in order, so an inner HttpRequestException wins over a
        /// WebException, and with neither the original exception is thrown.
        /// </summary>
        private static void HandleException(Exception exception)
        {
            var statusException = exception.InnerException as HttpRequestException;
            if (statusException != null)
            {
                HandleStatusException(statusException);
            }

            var webException = exception.InnerException as WebException;
            if (webException != null)
            {
                HandleWebException(webException);
            }

            throw exception;
        }

        /// <summary>
        /// Keep-alive failure, closed connection and timeout are marked possibly temporary; every
        /// other status, such as NameResolutionFailure, is not.
        /// </summary>
        private static void HandleWebException(WebException exception)
        {
            switch (exception.Status)
            {
                case WebExceptionStatus.KeepAliveFailure:
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.Timeout:
                    throw new TransportException(exception, exception.Message) { IsPossiblyTemporary = true };
            }
            throw new TransportException(exception, exception.Message) { IsPossiblyTemporary = false };
        }

        private static void HandleStatusException(HttpRequestException httpEx)
        {
            throw new TransportException(httpEx, httpEx.Message) { IsPossiblyTemporary = false };
        }
    }
}
