/*
 * Describes an external sign-in provider with its name, authorization URL, numeric id and scopes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedExternalProvider
    {
        public SharedExternalProvider(IEnumerable<SharedScope> Scopes)
        {
            // Id is set to -1 here, while the parameterless constructor leaves it 0 and Scopes
            // null; ToList copies the sequence, and a null sequence throws.
            this.Id = -1;
            this.Scopes = Scopes.ToList();
        }

        public SharedExternalProvider() {}

        [SharedFriendlyName("Provider Name")]
        public String Name { get; set; }

        [SharedFriendlyName("Authorization Url")]
        public String AuthorizationURL { get; set; }

        public int Id { get; set; }

        public List<SharedScope> Scopes { get; set; }
    }
}
