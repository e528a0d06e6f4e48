/*
 * Describes an external provider by name, numeric id, authorization address and a sequence of
 * SharedScope items.
 */
using System.Collections.Generic;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedExternalProvider
    {
        /// <summary>
        /// Sets Id to -1, unlike the parameterless constructor's 0; this. is needed because the
        /// parameter shadows the Scopes property.
        /// </summary>
        public SharedExternalProvider(IEnumerable<SharedScope> Scopes)
        {
            Id = -1;
            this.Scopes = Scopes;
        }

        public SharedExternalProvider() { }

        [FriendlyName("Provider Name")]
        public string Name { get; set; }
        public int Id { get; set; }
        [FriendlyName("Authorization Url")]
        public string AuthorizationURL { get; set; }

        public IEnumerable<SharedScope> Scopes { get; set; }
    }
}
