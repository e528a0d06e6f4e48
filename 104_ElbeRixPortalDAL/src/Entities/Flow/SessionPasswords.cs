/*
 * An entity keyed by a string id that stores a domain, user name, password and token together.
 */
namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class SessionPasswords : Entity<string>
    {
        public virtual string Domain { get; set; }

        public virtual string UserName { get; set; }

        public virtual string Password { get; set; }

        public virtual string Token { get; set; }
    }
}
