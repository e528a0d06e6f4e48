/*
 * Stores a LastStep number for one username, keyed by int.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Entities
{
    public class UserOnboardingStep : Entity<int>
    {
        public virtual string Username { get; set; }
        public virtual int LastStep { get; set; }
    }
}
