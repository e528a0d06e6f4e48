/*
 * Identifies a row of a list selection by its row number alone. Equality, hashing and the == and
 * != operators compare only Row. The implicit conversion lets a plain int stand wherever a
 * position is expected, so 5 and new ListSelectionPosition(5) are equal.
 */
using System;
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public readonly struct ListSelectionPosition : IEquatable<ListSelectionPosition>
    {
        public ListSelectionPosition(int row)
        {
            Row = row;
        }

        public int Row { get; }

        public override bool Equals(object obj) => obj is ListSelectionPosition position && position.Row == Row;
        public bool Equals(ListSelectionPosition other) => other.Row == Row;
        public override int GetHashCode() => Row.GetHashCode();
        public static implicit operator ListSelectionPosition(int rowId) => new ListSelectionPosition(rowId);
        public static bool operator ==(ListSelectionPosition id1, ListSelectionPosition id2) => id1.Equals(id2);
        public static bool operator !=(ListSelectionPosition id1, ListSelectionPosition id2) => !id1.Equals(id2);
    }
}
