/*
 * Carries a user session as plain properties: session and sitting keys, login and display name,
 * culture and language, custom properties, user options, system-user pairs, access level and role
 * data. It has no behaviour. Guid-keyed dictionaries and flat lists of custom properties and role
 * trees sit side by side, and nothing here keeps them consistent.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
namespace ElbeRix.Flow.Communication.DC
{
	
	public class SharedSession
	{
		public Guid SessionKey { get; set; }
		
		public Guid SittingKey { get; set; }

        public string Login { get; set; }

        public string UserFullName { get; set; }

        public string Culture { get; set; }

        public string LanguageCode { get; set; }

        public Dictionary<Guid, List<SharedCustomProperty>> AllGlobalCustomProperties { get; set; }

        public Dictionary<Guid, List<SharedCustomUserProperty>> AllUserCustomProperties { get; set; }

        public List<SharedPublicUserInformation> PublicUserInformation { get; set; }
		
		/// <summary>
		/// UserOptions has its own LanguageCode, separate from the session's LanguageCode, and this
		/// class does not tie the two together.
		/// </summary>
		public SharedUserOptions UserOptions { get; set; }

        public List<SharedSystemUser> SystemUsers { get; set; }

        public bool IsPublic { get; set; }

        public SharedAccessLevel AccessLevel { get; set; }

        public bool AdSynced { get; set; }

        public Dictionary<Guid, List<SharedRoleTree>> AllRoleTrees { get; set; }

        public List<string> AllUserRoles { get; set; }

        public List<SharedRoleTree> RoleTrees { get; set; }

        public List<string> Roles { get; set; }

        public List<SharedCustomProperty> CustomProperties { get; set; }

        public List<SharedCustomUserProperty> CustomUserProperties { get; set; }
    }
}
