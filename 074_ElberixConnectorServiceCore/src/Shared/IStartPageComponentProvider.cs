/*
 * Exposes one component type, as a Type, for the start page.
 */
using System;

namespace Elberix.Connector.Service.Core.Shared
{
    public interface IStartPageComponentProvider
    {
        Type ComponentType { get; }
    }
}
