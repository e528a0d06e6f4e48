/*
 * A user entity with a login name, full name, password and its role assignments.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class User : Entity<int>
    {
        /// <summary>
        /// Starts UserRoles as an empty list, so a new user can take assignments without a null
        /// check.
        /// </summary>
        public User()
        {
            this.UserRoles = new List<UserRole>();
        }

        public virtual string UserName { get; set; }
        public virtual string FullName { get; set; }
        public virtual string Password { get; set; }
        public virtual ICollection<UserRole> UserRoles { get; set; }
    }
}
