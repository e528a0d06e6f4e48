/*
 * Pairs one user profile with a sequence of roles for it.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Communication.DC.Administration
{
    public class SharedUserProfileWithRoles
    {
        public SharedUserProfile UserProfile { get; set; }
        public IEnumerable<SharedRole> Roles { get; set; }
    }
}
