/*
 * Entity pairing a command code with its CommandType value.
 */
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Command : Entity<int>
    {
        public virtual string Code { get; set; }
        public virtual CommandType CommandType { get; set; }
    }
}
