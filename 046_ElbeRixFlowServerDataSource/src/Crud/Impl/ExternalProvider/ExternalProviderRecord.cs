/*
 * Maps rows of the DBExternalProvider table to and from SharedExternalProvider. Scopes are not
 * columns of this row. When reading, the caller passes them in, and they are stored in their own
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.ExternalProvider
{
    [Table("DBExternalProvider")]
    public class ExternalProviderRecord
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public string AuthorizationURL { get; set; }

        /// <summary>
        /// No filtering happens here, so the caller must pass only the scopes that belong to this
        /// provider.
        /// </summary>
        public SharedExternalProvider ToDomain(IEnumerable<ScopeRecord> scopes)
        {
            return new SharedExternalProvider(scopes.Select(x => x.ToDomain()))
                { Name = Name, AuthorizationURL = AuthorizationURL, Id = Id };
        }

        /// <summary>
        /// The id is copied unchanged, so a new provider reaches the store with -1.
        /// </summary>
        internal static ExternalProviderRecord FromDomain(SharedExternalProvider externalProvider)
        {
            return new ExternalProviderRecord()
            {
                Name = externalProvider.Name,
                AuthorizationURL = externalProvider.AuthorizationURL,
                Id = externalProvider.Id
            };
        }
    }
}
