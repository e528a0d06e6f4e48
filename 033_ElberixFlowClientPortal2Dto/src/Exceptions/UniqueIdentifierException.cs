/*
 * Exception type that carries only a message and no extra data.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Dto.Exceptions;

public class UniqueIdentifierException : Exception
{
    public UniqueIdentifierException(string message) : base(message)
    {
    }
}
