/*
 * Wraps a string identifier for a grid instance as a value type whose equality, hash code and text
 * form all come from that one string.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// An instance identifier for a grid.
    /// </summary>
    public readonly struct GridInstanceId
    {
        public GridInstanceId(string id) => Id = id;

        public string Id { get; }

        public override bool Equals(object obj)
        {
            if (obj is GridInstanceId id)
            {
                // Equal when the strings match with ordinal string equality, so the comparison is
                // case-sensitive.
                return id.Id == Id;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
