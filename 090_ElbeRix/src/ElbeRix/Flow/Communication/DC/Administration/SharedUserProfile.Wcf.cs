/*
 * Flat user record holding login, name, access level, group, type, sync source, password hash,
 * language, culture, email, directory flags, a version identifier and login statistics. Three
 * constructors build it empty, from a login only, or with every property at once, and all
 * properties stay publicly settable afterwards.
 */
using System;
using System.ServiceModel;
using Elberix.Flow.Communication.Failures;

namespace Elberix.Flow.Communication.DC.Administration
{
    public class SharedUserProfile
    {
        /// <summary>
        /// Leaves every property at its default: null strings, false flags, Work access level,
        /// FullUser type, None sync source, Guid.Empty, DateTime.MinValue and zero logins.
        /// </summary>
        public SharedUserProfile() { }
        /// <summary>
        /// Sets only Login; every other property keeps the same default as with the empty
        /// constructor.
        /// </summary>
        public SharedUserProfile(string login)
        {
            Login = login;
        }
        /// <summary>
        /// Assigns all seventeen properties from their matching parameters. The sync source is the
        /// seventh parameter but is set after AdSynced; this order has no effect because each
        /// assignment is independent.
        /// </summary>
        public SharedUserProfile(string login,
            string fullName,
            bool active,
            SharedAccessLevel accessLevel,
            string group,
            SharedUserType type,
            SharedSyncSource sharedSyncSource,
            string passwordHash,
            string language,
            string culture,
            string email,
            bool adSynced,
            bool adAuthenticate,
            Guid versionIdentifier,
            DateTime creationDate,
            DateTime lastLogin,
            int numberOfLogins)
        {
            Login = login;
            FullName = fullName;
            Active = active;
            AccessLevel = accessLevel;
            Group = group;
            Type = type;
            PasswordHash = passwordHash;
            Language = language;
            Culture = culture;
            Email = email;
            AdSynced = adSynced;
            SyncSource = sharedSyncSource;
            AdAuthenticate = adAuthenticate;
            VersionIdentifier = versionIdentifier;
            CreationDate = creationDate;
            LastLogin = lastLogin;
            NumberOfLogins = numberOfLogins;
        }
        public string Login { get; set; }
        public string FullName { get; set; }
        public bool Active { get; set; }
        public SharedAccessLevel AccessLevel { get; set; }
        public string Group { get; set; }
        public SharedUserType Type { get; set; }
        public SharedSyncSource SyncSource { get; set; }
        public string PasswordHash { get; set; }
        public string Language { get; set; }
        public string Culture { get; set; }
        public string Email { get; set; }
        public bool AdSynced { get; set; }
        public Guid VersionIdentifier { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastLogin { get; set; }
        public int NumberOfLogins { get; set; }
        public bool AdAuthenticate { get; set; }
    }
}
