/*
 * Assigns one role to one user within one environment. The three ids together identify the
 * assignment.
 */
using System;

namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class UserRole
    {
        public virtual int UserId { get; set; }
        public virtual Guid RoleId { get; set; }
        public virtual int EnvironmentId { get; set; }
        public virtual Environments EnvironMent { get; set; }

        /// <summary>
        /// Equality is by the composite key, so separately loaded copies of the same assignment
        /// compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var other = obj as UserRole;
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return UserId == other.UserId && RoleId == other.RoleId && EnvironmentId == other.EnvironmentId;
        }

        /// <summary>
        /// Sums the three key hashes, where an int hashes to itself: UserId 7 and EnvironmentId 1
        /// give 8 plus the RoleId hash. Equal assignments always produce equal sums because every
        /// part matches.
        /// </summary>
        public override int GetHashCode()
        {
            return this.EnvironmentId.GetHashCode() + this.RoleId.GetHashCode() + this.UserId.GetHashCode();
        }
    }
}
