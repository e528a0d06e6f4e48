/*
 * Maps user options to and from the stored user's Language field. An unknown login reads as
 * options with a null LanguageCode, and saving for an unknown login changes nothing.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;


namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public static class UserSourceExtensions
    {
        public static SharedUserOptions GetUserOptions(this IUserSource source, string login)
        {
            return new SharedUserOptions
            {
                LanguageCode = source.GetUserOrNull(login)?.Language
            };
        }

        public static void SaveUserOptions(this IUserSource source, string login, SharedUserOptions options)
        {
            ServerUser user = source.GetUserOrNull(login);
            if (user != null)
            {
                user.Language = options.LanguageCode;
                source.SaveUserProfile(user);
            }
        }

    }
}
