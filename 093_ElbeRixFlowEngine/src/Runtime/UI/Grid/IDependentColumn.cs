/*
 * Internal grid column that depends on other columns identified by Guid. It can recalculate or
 * reset a row's value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    internal interface IDependentColumn
    {
        IEnumerable<Guid> DependencyColumnIdentities { get; }
        Task Recalculate(ITrinketSpace trinkets, Guid rowId);
        Task Reset(Guid rowId);
    }
}
