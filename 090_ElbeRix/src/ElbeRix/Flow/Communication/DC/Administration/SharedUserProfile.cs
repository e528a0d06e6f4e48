using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    ///     Object representing SharedUserProfile information.
    ///     Contains the bare minimum required for transferring data to and from the service host.
    /// </summary>
    [DataContract]
    public class SharedUserProfile
    {
        /// <summary>
        /// Parameterless constructor for serializers; every member keeps its default value.
        /// </summary>
        public SharedUserProfile()
        {
        }

        /// <summary>
        /// Sets only the login; the caller fills in any other members.
        /// </summary>
        public SharedUserProfile(string login)
        {
            Login = login;
        }

        /// <summary>
        /// Builds the first administrator: active, full user, basic data administration rights.
        /// CreationDate uses local time, not UTC.
        /// </summary>
        public static SharedUserProfile InitialAdmin(string login, string passwordHash)
        {
            return new SharedUserProfile(login)
            {
                PasswordHash = passwordHash,
                AccessLevel = SharedAccessLevel.AdministerBasicData,
                Active = true,
                Type = SharedUserType.FullUser,
                CreationDate = DateTime.Now
            };
        }

        /// <summary>
        /// Copies every value as given. Note that the sync source parameter is placed before the
        /// password hash.
        /// </summary>
        public SharedUserProfile(string login, string fullName, bool active, SharedAccessLevel accessLevel, string @group, SharedUserType type, SharedSyncSource sharedSyncSource, string passwordHash, string language, string culture, string email, bool adSynced, bool adAuthenticate, Guid versionIdentifier, DateTime creationDate, DateTime lastLogin, int numberOfLogins)
        {
            Login = login;
            FullName = fullName;
            Active = active;
            AccessLevel = accessLevel;
            Group = @group;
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

        /// <summary>
        ///     Login userid
        /// </summary>
        [DataMember]
        public string Login { get; set; }

        /// <summary>
        /// Display name; it may be null when only the login was set.
        /// </summary>
        [DataMember]
        public string FullName { get; set; }

        /// <summary>
        ///     State of profile, if profile is active then user can login to the system.
        /// </summary>
        [DataMember]
        public bool Active { get; set; }

        /// <summary>
        ///     Access level of user in system
        /// </summary>
        [DataMember]
        public SharedAccessLevel AccessLevel { get; set; }

        /// <summary>
        ///     User group. This could be a active directory group.
        /// </summary>
        [DataMember]
        public string Group { get; set; }

        /// <summary>
        ///     State if the user is an ad user or a regular user
        /// </summary>
        [DataMember]
        public SharedUserType Type { get; set; }

        /// <summary>
        ///     Specified if user was synced from a third-party source
        /// </summary>
        [DataMember]
        public SharedSyncSource SyncSource { get; set; }

        /// <summary>
        /// Carries the stored hash only, never the plain password.
        /// </summary>
        [DataMember]
        public string PasswordHash { get; set; }

        /// <summary>
        /// Language code of the user; it is not checked here.
        /// </summary>
        [DataMember]
        public string Language { get; set; }

        /// <summary>
        /// Culture name used for formatting; it is not checked here.
        /// </summary>
        [DataMember]
        public string Culture { get; set; }

        /// <summary>
        ///     holds the email address of the user.
        /// </summary>
        [DataMember]
        public string Email { get; set; }

        /// <summary>
        ///     Specifies if user is synced from AD or OpenID
        /// </summary>
        [DataMember]
        public bool AdSynced { get; set; }

        /// <summary>
        /// Changes whenever the stored profile changes, so a stale copy can be detected when
        /// saving.
        /// </summary>
        [DataMember]
        public Guid VersionIdentifier { get; set; }

        /// <summary>
        /// Creation time as given by the caller; InitialAdmin supplies local time.
        /// </summary>
        [DataMember]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Time of the last login; it holds DateTime.MinValue until it is set.
        /// </summary>
        [DataMember]
        public DateTime LastLogin { get; set; }

        /// <summary>
        ///     A counter incremented with each successful login
        /// </summary>
        [DataMember]
        public int NumberOfLogins { get; set; }

        /// <summary>
        ///     Specifies if the user is configured to authenticate against AD.
        /// </summary>
        [DataMember]
        public bool AdAuthenticate { get; set; }
    }
}
