/*
 * A role entity inside a tree. Each role belongs to one root role and may have a parent. Roles1
 * holds the roles that name this role as parent, and UserRoles holds its user assignments.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class Role : Entity<Guid>
    {
        public virtual Guid RootRoleId { get; set; }
        public virtual Guid? ParentRoleId { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual Role ParentRole { get; set; }
        public virtual ICollection<Role> Roles1 { get; set; }
        public virtual RootRole RootRole { get; set; }
        public virtual ICollection<UserRole> UserRoles { get; set; }
    }
}
