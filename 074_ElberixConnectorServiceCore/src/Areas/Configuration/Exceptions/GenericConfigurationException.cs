/*
 * Serializable exception for configuration failures, with the three standard constructors: none,
 * message only, and message with inner exception.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Exceptions
{
    [Serializable]
    public class GenericConfigurationException : Exception
    { 
        public GenericConfigurationException() { }
        public GenericConfigurationException(string message) : base(message) { }
        public GenericConfigurationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
