/*
 * Converts exceptions into plain, XML-serializable error objects and back again. ExceptionToError
 * picks the subclass that matches the exception type. The base constructor copies Message,
 * StackTrace and the inner exception chain, and each subclass constructor then copies its own
 * extra fields. ToException maps each subclass back to its exception type. The two type switches
 * must stay in step, so a new error kind needs a branch in each and an XmlInclude entry.
 */
using System;
using System.Xml.Serialization;
using ElbeRix.Flow.Common.Exceptions;
using ElbeRix.Flow.Errors;
using AuthenticationFailedException = ElbeRix.Flow.Exceptions.AuthenticationFailedException;

namespace ElbeRix.Flow.Common.Errors
{
    /// <summary>
    /// XmlSerializer needs these derived types listed here. A FlowError-typed value can then be
    /// written and read back as its actual subclass.
    /// </summary>
    [XmlInclude(typeof(AuthenticationFailedError))]
    [XmlInclude(typeof(InvalidSessionError))]
    [XmlInclude(typeof(UnknownUserError))]
    [XmlInclude(typeof(InvalidLicenseError))]
    [XmlInclude(typeof(UnknownTokenError))]
    public class FlowError
    {
        public FlowError InnerError { get; set; }
        public string StackTrace { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Passing true makes any call from code a compile error. XmlSerializer still reaches this
        /// parameterless constructor through reflection, and the subclasses use the same pattern.
        /// </summary>
        [Obsolete("Only for serialization", true)]
        public FlowError()
        {
            
        }

        public FlowError(Exception exception)
        {
            this.Message = exception.Message;
            this.StackTrace = exception.StackTrace;

            // The recursion follows the whole inner chain, but each inner entry is a plain
            // FlowError. Only the message and stack trace survive for inner exceptions.
            if (exception.InnerException != null)
            {
                this.InnerError = new FlowError(exception.InnerException);
            }
        }

        public Exception ToException()
        {
            // The is-checks test the runtime type of this object. Anything not matched, including
            // a plain FlowError, becomes a FlowException that carries the message and stack trace.
            if (this is AuthenticationFailedError)
            {
                return new AuthenticationFailedException(this as AuthenticationFailedError);
            }
            if (this is UnknownUserError)
            {
                return new UnknownUserException(this as UnknownUserError);
            }
            if (this is InvalidLicenseError)
            {
                return new InvalidLicenseException(this as InvalidLicenseError);
            }
            if (this is InvalidSessionError)
            {
                return new InvalidSessionException(this as InvalidSessionError);
            }
            if (this is UnknownTokenError)
            {
                return new UnknownTokenException(this as UnknownTokenError);
            }
            return new ElbeRix.Flow.Common.Exceptions.FlowException(this);
        }

        public static FlowError ExceptionToError(Exception exception)
        {
            // Null is rejected. An exception of any unlisted type, such as
            // InvalidOperationException, falls through to a base FlowError.
            if (exception == null) throw new ArgumentNullException("exception");

            if (exception is AuthenticationFailedException)
            {
                return new AuthenticationFailedError(exception as AuthenticationFailedException);
            }
            if (exception is UnknownUserException)
            {
                return new UnknownUserError(exception as UnknownUserException);
            }
            if (exception is InvalidLicenseException)
            {
                return new InvalidLicenseError(exception as InvalidLicenseException);
            }
            if (exception is InvalidSessionException)
            {
                return new InvalidSessionError(exception as InvalidSessionException);
            }
            if (exception is UnknownTokenException)
            {
                return new UnknownTokenError(exception as UnknownTokenException);
            }
            return new FlowError(exception);
        }
    }
}
