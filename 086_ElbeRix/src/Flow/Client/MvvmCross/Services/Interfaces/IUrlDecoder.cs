/*
 * Turns a query string into a dictionary from string to string.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface IUrlDecoder
    {
        Dictionary<string, string> DeocdeUrl(string query);
    }
}
