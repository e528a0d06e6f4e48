/*
 * Encodes a Guid as 22 characters: Base64 of its 16 bytes, with '/' and '+' replaced and the two
 * trailing '=' padding characters removed.
 */
using System;
using System.Security.Cryptography;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl
{
    internal static class GuidExtensions
    {
        internal static string ToShortGuid(this Guid guid)
        {
            return Convert.ToBase64String(guid.ToByteArray()).Replace("/","_").Replace("+","-").Substring(0,22);
        }
    }
}
