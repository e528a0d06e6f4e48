/*
 * Internal grid column that names the columns it depends on, and recalculates or resets its value
 * per row id.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    internal interface IDependentColumn
    {
        IEnumerable<Guid> DependencyColumnIdentities { get; }
        void Recalculate(ITrinketSpace trinkets, Guid rowId);
        void Reset(Guid rowId);
    }
}
