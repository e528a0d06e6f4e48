/*
 * Partner exception with only the three standard constructors, each passing its message and inner
 * exception straight to the base Exception.
 */
using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;

namespace Elberix.Connector.Service.Core.Areas.Partner.Exceptions
{
    [Serializable]
    public class GenericPartnerException : Exception
    {
        public GenericPartnerException() { }

        public GenericPartnerException(string message) : base(message) { }

        public GenericPartnerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
