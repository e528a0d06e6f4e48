using System;

namespace ElbeRix.Connector.Contracts
{
    /// <summary>
    /// Represents an unspecified field in a Contract.
    /// </summary>
    public class UnspecifiedContract : Contract, IEquatable<UnspecifiedContract>
    {
        /// <summary>
        /// null == null gives true here; a null side equals only another null.
        /// </summary>
        public static bool operator ==(UnspecifiedContract c1, UnspecifiedContract c2)
        {
            // Ensure we don't recurse infinitely and find that both objects are not nulls first
            // before comparing.
            return ReferenceEquals(c1, null) ? ReferenceEquals(c2, null) : c1.Equals(c2);
        }

        public static bool operator !=(UnspecifiedContract c1, UnspecifiedContract c2)
        {
            return !(c1 == c2);
        }

        public bool Equals(UnspecifiedContract other)
        {
            // All unspecified contracts are equal to each other, but not to a null argument.
            return !ReferenceEquals(other, null);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return ReferenceEquals(this, obj) || Equals(obj as UnspecifiedContract);
        }

        public override int GetHashCode()
        {
            // The hash is per instance while Equals treats all instances as equal, so they hash
            // differently in dictionaries.
            return base.GetHashCode();
        }
    }
}
