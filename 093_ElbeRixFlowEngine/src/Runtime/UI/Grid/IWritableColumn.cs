/*
 * Internal grid column that gives a row's value as a string, keyed by row Guid.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    internal interface IWritableColumn
    {
        String SaveValue(Guid rowId);
    }
}
