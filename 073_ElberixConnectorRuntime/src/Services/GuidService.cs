/*
 * Passes each IGuidService call straight to the matching System.Guid method.
 */
using System;

namespace Elberix.Connector.Runtime.Services
{
    public class GuidService : IGuidService
    {
        public Guid NewGuid()
        {
            return Guid.NewGuid();
        }

        public Guid Parse(string input)
        {
            return Guid.Parse(input);
        }

        /// <summary>
        /// Unlike Parse, which throws on null or malformed text, this returns false and sets result
        /// to Guid.Empty.
        /// </summary>
        public bool TryParse(string input, out Guid result)
        {
            return Guid.TryParse(input, out result);
        }
    }
}
