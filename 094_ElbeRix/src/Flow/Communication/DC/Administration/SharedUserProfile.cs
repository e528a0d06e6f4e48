using System;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    ///		This class is used to represent and transfer user profile information from and to Webservices.
    ///		This represents the user table in the database.
    /// </summary>
    public class SharedUserProfile
    {
        /// <summary>
        /// A plain holder with no validation. Null strings, a negative login count and default
        /// dates are all stored as given.
        /// </summary>
        private string login;
        private string fullName;
        private bool active;
        private SharedAccessLevel accessLevel;
        private string group;
        private SharedUserType type;
        private SharedSyncSource syncSource;
        private string passwordHash;
        private string language;
        private string culture;
        private string email;
        private bool adSynced;
        private bool adAuthenticate;
        /// <summary>
        /// The parameterless constructor leaves this as the all-zero Guid, so a blank profile
        /// cannot be told apart by this value unless it is assigned.
        /// </summary>
        private Guid versionIdentifier;
        private DateTime creationDate;
        private DateTime lastLogin;
        /// <summary>
        /// An int, so the count has the Int32 range and nothing here guards against wrapping past
        /// it.
        /// </summary>
        private int numberOfLogins;

        /// <summary>
        ///     Creates an empty user profile.
        /// </summary>
        public SharedUserProfile()
        {
        }

        /// <summary>
        ///     Creates a user profile with the given login.
        /// </summary>
        /// <param name="login"></param>
        public SharedUserProfile(string login)
        {
            // All other fields keep their defaults, for example Active false, NumberOfLogins 0 and
            // an empty VersionIdentifier.
            Login = login;
        }

        /// <summary>
        ///     Creates a user profile with the given values.
        /// </summary>
        public SharedUserProfile(string login, string fullName, bool active, SharedAccessLevel accessLevel, string group, SharedUserType type, SharedSyncSource sharedSyncSource, string passwordHash, string language, string culture, string email, bool adSynced, bool adAuthenticate, Guid versionIdentifier, DateTime creationDate, DateTime lastLogin, int numberOfLogins)
        {
            // The order of the assignments does not matter, because every setter only stores its
            // value. The parameter sharedSyncSource sets SyncSource.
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

        /// <summary>
        ///     Gets or Sets the login of the user
        /// </summary>
        public string Login
        {
            // Login is the only value the single-argument constructor sets, so callers that build
            // a profile from a login alone rely on it.
            get { return login; }
            set { login = value; }
        }

        /// <summary>
        ///     Gets or Sets the display name of the User
        /// </summary>
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        /// <summary>
        ///     Gets or Sets whether the user is active and can login.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        ///     Gets or sets the access level assigned to the user.
        /// </summary>
        public SharedAccessLevel AccessLevel
        {
            get { return accessLevel; }
            set { accessLevel = value; }
        }

        /// <summary>
        ///     Gets or Sets the group of the user.
        /// </summary>
        public string Group
        {
            get { return group; }
            set { group = value; }
        }


        /// <summary>
        ///     Gets or Sets the type of the user.
        /// </summary>
        public SharedUserType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        ///     Gets or Sets the origin of the user.
        /// </summary>
        public SharedSyncSource SyncSource
        {
            get { return syncSource; }
            set { syncSource = value; }
        }

        /// <summary>
        ///     Gets or sets the password hash of the user.
        /// </summary>
        public string PasswordHash
        {
            // Stored and returned exactly as given, with no hashing or checks in this class.
            get { return passwordHash; }
            set { passwordHash = value; }
        }

        /// <summary>
        ///     Gets or sets whether the user shall always
        ///     be authenticated against the active directory
        /// </summary>
        public bool AdAuthenticate
        {
            get { return adAuthenticate; }
            set { adAuthenticate = value; }
        }

        /// <summary>
        ///     Gets or sets the assigned language of the user.
        /// </summary>
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        ///     Gets or sets the assigned culture of the user.
        /// </summary>
        public string Culture
        {
            get { return culture; }
            set { culture = value; }
        }

        /// <summary>
        ///     Gets or sets the email of the user.
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        ///     Gets or sets whether the user profile shall
        ///     be possible to synchronize with an external authority.
        /// </summary>
        public bool AdSynced
        {
            // AdSynced and AdAuthenticate are separate flags, and this class does not keep them in
            // step with each other or with SyncSource.
            get { return adSynced; }
            set { adSynced = value; }
        }

        /// <summary>
        ///     Gets or sets the version identifier on the user.
        /// </summary>
        public Guid VersionIdentifier
        {
            get { return versionIdentifier; }
            set { versionIdentifier = value; }
        }

        /// <summary>
        ///     Gets or sets the time when the user was created.
        /// </summary>
        public DateTime CreationDate
        {
            get { return creationDate; }
            set { creationDate = value; }
        }

        /// <summary>
        ///     Gets or sets the last time the user logged in.
        /// </summary>
        public DateTime LastLogin
        {
            // Defaults to DateTime.MinValue when it is not supplied, which a caller may read as
            // "never logged in".
            get { return lastLogin; }
            set { lastLogin = value; }
        }

        /// <summary>
        ///     Gets or sets the number of logins the user has performed.
        /// </summary>
        public int NumberOfLogins
        {
            // This class does not update the count when LastLogin changes; whoever supplies the
            // values keeps the two in step.
            get { return numberOfLogins; }
            set { numberOfLogins = value; }
        }
    }
}
