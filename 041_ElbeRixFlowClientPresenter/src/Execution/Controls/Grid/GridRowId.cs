/*
 * Wraps a Guid as a row identifier with value equality and a hash code. Implicit conversions in
 * both directions let a Guid and a GridRowId be passed in place of each other.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// A row identifier for the grid.
    /// </summary>
    public readonly struct GridRowId : IEquatable<GridRowId>
    {
        public GridRowId(Guid guid) => Guid = guid;

        public Guid Guid { get; }


        /// <summary>
        /// Any object that is not a GridRowId, null included, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is GridRowId id)
            {
                return id.Guid == Guid;
            }

            return false;
        }

        public bool Equals(GridRowId other)
        {
            return other.Guid == Guid;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        public static implicit operator Guid(GridRowId rowId)
        {
            return rowId.Guid;
        }

        /// <summary>
        /// This conversion lets the record adapter return its raw Guid where a row id is expected.
        /// </summary>
        public static implicit operator GridRowId(Guid guid)
        {
            return new GridRowId(guid);
        }

        /// <summary>
        /// Both operators use the typed Equals, so comparing two ids needs no boxing.
        /// </summary>
        public static bool operator ==(GridRowId id1, GridRowId id2)
        {
            return id1.Equals(id2);
        }

        public static bool operator !=(GridRowId id1, GridRowId id2)
        {
            return !id1.Equals(id2);
        }
    }
}
