/*
 * Declares creation of new GUIDs, plus parsing of GUID text that either throws or does not.
 */
using System;

namespace Elberix.Connector.Runtime.Services
{
    public interface IGuidService
    {
        Guid NewGuid();
        Guid Parse(string input);
        bool TryParse(string input, out Guid result);
    }
}
