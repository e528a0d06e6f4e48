/*
 * Shape of a portal variable: simple value, record, table or tuple.
 */
using System;

namespace Elberix.Flow.Communication.DC.Portal
{
    public enum SharedPortalVariableType
    {
        Simple,
        Record,
        Table,
        Tuple
    }
}
