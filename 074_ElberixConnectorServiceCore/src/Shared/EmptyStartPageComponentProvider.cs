/*
 * Supplies no start page component: ComponentType is always null.
 */
using System;

namespace Elberix.Connector.Service.Core.Shared
{
    public class EmptyStartPageComponentProvider : IStartPageComponentProvider
    {
        public Type ComponentType => null;

    }
}
