/*
 * Wraps a failed dependency's exception as InnerException and gives it an empty message of its
 * own.
 */
using System;

namespace ElbeRix.Flow.Common.Exceptions
{
    public class DependencyFailedException : Exception
    {
        public DependencyFailedException(Exception innerException) : base(string.Empty, innerException) { }
    }
}
