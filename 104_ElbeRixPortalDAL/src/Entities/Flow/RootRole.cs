/*
 * The top of a role tree: a name, a description, a BottomUp flag and every Role beneath it.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class RootRole : Entity<Guid> 
    {
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual bool BottomUp { get; set; }
        public virtual ICollection<Role> Roles { get; set; }
    }
}
