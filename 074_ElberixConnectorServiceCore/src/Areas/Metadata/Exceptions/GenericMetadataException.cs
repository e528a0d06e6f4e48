/*
 * Exception type for metadata failures, with the usual constructors that pass the message and
 * inner exception to Exception. The metadata poll service throws it when an endpoint is missing or
 * of the wrong kind.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Exceptions
{
    [Serializable]
    public class GenericMetadataException : Exception
    {
        public GenericMetadataException()
        {
        }

        public GenericMetadataException(string message) : base(message)
        {
        }

        public GenericMetadataException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
