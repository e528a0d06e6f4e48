/*
 * Carries a user's id, name, email and an active flag.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedPublicUserInformation
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
    }
}
