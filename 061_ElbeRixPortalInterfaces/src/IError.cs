/*
 * Describes an error by name and description, with extra key–value details.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    public interface IError
    {
        string Name { get; }

        string Description { get; }

        IReadOnlyDictionary<string, string> AdditionaInfo();
    }
}
