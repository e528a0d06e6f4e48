/*
 * Holds a server-side user record and converts it to and from SharedUserProfile, copying the same
 * set of fields in each direction. The constructors that take parameters all chain into the
 * five-argument one and fill missing arguments with defaults: FullName null, type
 * WorkflowOrBackOffice, access level ReadOnly and sync source NotSynced. For example, new
 * ServerUser("admin") ends with Login "ADMIN", FullName null, ReadOnly access and NotSynced. Every
 * other property starts at its type default and is set afterwards, as FromSharedUserProfile does
 * with an object initializer.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using System;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>
    /// The parameterless constructor at the end of the class skips the chain entirely. Login stays
    /// null, and AccessLevel, Type and SyncSource take their enum default values instead of the
    /// chained defaults, so use it only when every property is assigned afterwards.
    /// </summary>
    public class ServerUser
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUser(string login) : this(login, SharedUserType.WorkflowOrBackOffice) { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUser(string login, string fullName) : this(login, fullName, SharedUserType.WorkflowOrBackOffice) { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUser(string login, SharedUserType type) : this(login, null, type) { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUser(string login, string fullName, SharedUserType type) : this(login, fullName, type, SharedAccessLevel.ReadOnly) { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUser(string login, string fullName, SharedUserType type, SharedAccessLevel accessLevel) : this(login, fullName, type, accessLevel, SharedSyncSource.NotSynced) { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUser(string login, string fullName, SharedUserType type, SharedAccessLevel accessLevel, SharedSyncSource syncSource)
        {
            // Login is upper-cased with the invariant culture, so logins that differ only by case
            // end up equal; for example, "admin" and "Admin" both become "ADMIN". A null login
            // throws here. Only the constructor paths upper-case: assigning the Login property
            // directly keeps the casing as given.
            Login = login.ToUpperInvariant();
            FullName = fullName;
            AccessLevel = accessLevel;
            Type = type;
            SyncSource = syncSource;
        }

        /// <summary>
        /// Konverze ze SharedUserProfile
        /// </summary>
        public static ServerUser FromSharedUserProfile(SharedUserProfile sharedUserProfile)
        {
            // Going through the full constructor upper-cases the copied login, and a profile with
            // a null login throws. The remaining fields are copied in the initializer, which runs
            // after the constructor, so SyncSource is written twice with the same value.
            return new ServerUser(sharedUserProfile.Login, sharedUserProfile.FullName, sharedUserProfile.Type, sharedUserProfile.AccessLevel, sharedUserProfile.SyncSource)
            {
                PasswordHash = sharedUserProfile.PasswordHash,
                Active = sharedUserProfile.Active,
                Language = sharedUserProfile.Language,
                Culture = sharedUserProfile.Culture,
                Email = sharedUserProfile.Email,
                AdSynced = sharedUserProfile.AdSynced,
                SyncSource = sharedUserProfile.SyncSource,
                AdAuthenticate = sharedUserProfile.AdAuthenticate,
                VersionIdentifier = sharedUserProfile.VersionIdentifier,
                CreationDate = sharedUserProfile.CreationDate,
                LastLogin = sharedUserProfile.LastLogin,
                NumberOfLogins = sharedUserProfile.NumberOfLogins,
                Group = sharedUserProfile.Group
            };
        }

        /// <summary>
        /// Konverze do SharedUserProfile
        /// </summary>
        public SharedUserProfile ToSharedUserProfile()
        {
            // Copies the same fields back in the opposite direction. After a round trip through
            // FromSharedUserProfile, the login comes back upper-cased rather than in its original
            // casing.
            return new SharedUserProfile(Login)
            {
                FullName = FullName,
                Type = Type,
                AccessLevel = AccessLevel,
                SyncSource = SyncSource,
                PasswordHash = PasswordHash,
                Active = Active,
                Language = Language,
                Culture = Culture,
                Email = Email,
                AdSynced = AdSynced,
                AdAuthenticate = AdAuthenticate,
                VersionIdentifier = VersionIdentifier,
                CreationDate = CreationDate,
                LastLogin = LastLogin,
                NumberOfLogins = NumberOfLogins,
                Group = Group,
            };
        }

        /// <summary>
        /// Login
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Celé jméno
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Skupina
        /// </summary>
        public string Group { get; set; }        

        /// <summary>
        /// Úroveň přístupu
        /// </summary>
        public SharedAccessLevel AccessLevel { get; set; }

        /// <summary>
        /// Typ uživatele
        /// </summary>
        public SharedUserType Type { get; set; }

        /// <summary>
        /// Hash hesla uživatle
        /// </summary>
        public string PasswordHash { get; set; }

        /// <summary>
        /// Je uživatel aktivní?
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Preferovaný jazyk uživatele
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Preferovaná lokalizace uživatele
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Email uživatele
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Synchronizováno z AD
        /// </summary>
        public bool AdSynced { get; set; }

        /// <summary>
        /// Zdroj synchronizace
        /// </summary>
        public SharedSyncSource SyncSource { get; set; }

        /// <summary>
        /// Autentifikace z AD
        /// </summary>
        public bool AdAuthenticate { get; set; }

        /// <summary>
        /// ID verze
        /// </summary>
        public Guid VersionIdentifier { get; set; }

        /// <summary>
        /// Datum vytvoření
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Datum posledního přihlášení
        /// </summary>
        public DateTime LastLogin { get; set; }

        /// <summary>
        /// Počet přihášení
        /// </summary>
        public int NumberOfLogins { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ServerUser() { }
    }
}
