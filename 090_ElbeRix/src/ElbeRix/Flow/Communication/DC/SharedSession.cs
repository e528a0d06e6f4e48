/*
 * Carries the state of one signed-in session as data. It holds session and sitting keys, login and
 * basic credentials, the user's names, culture and language, custom properties, role trees and
 * roles, user options, system users, access level and credential lists. Only
 * ConnectorAuthenticationInfos is initialized, to an empty list. Every other collection stays null
 * until assigned.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedSession
    {
        public Guid SessionKey { get; set; }
        public Guid SittingKey { get; set; }
        public string Login { get; set; }
        public string BasicUser { get; set; }
        public string BasicPass { get; set; }
        public string UserFullName { get; set; }
        public string Culture { get; set; }
        public string LanguageCode { get; set; }
        public Dictionary<Guid,List<SharedCustomProperty>> AllGlobalCustomProperties { get; set; }
        public Dictionary<Guid,List<SharedCustomUserProperty>> AllUserCustomProperties { get; set; }
        public List<SharedPublicUserInformation> PublicUserInformation { get; set; }
        public SharedUserOptions UserOptions { get; set; }
        public List<SharedSystemUser> SystemUsers { get; set; }
        public bool IsPublic { get; set; }
        public SharedAccessLevel AccessLevel { get; set; }
        public bool AdSynced { get; set; } 
        /// <summary>
        /// AllRoleTrees and AllUserRoles are stored separately from the flat RoleTrees and Roles
        /// lists, and nothing in this type keeps the two sets in step.
        /// </summary>
        public Dictionary<Guid,List<SharedRoleTree>> AllRoleTrees { get; set; }
        public List<string> AllUserRoles { get; set; }
        public List<SharedRoleTree> RoleTrees { get; set; }
        public List<string> Roles { get; set; }
        public List<SharedCustomProperty> CustomProperties { get; set; }
        public List<SharedCustomUserProperty> CustomUserProperties { get; set; }
        public List<SharedExternalCredential> ExternalCredentials { get; set; }
        /// <summary>
        /// The property initializer runs for every constructor, including the implicit one, so this
        /// list starts empty rather than null unless another value is assigned later.
        /// </summary>
        public List<SharedConnectorAuthenticationInfo> ConnectorAuthenticationInfos { get; set; } = new List<SharedConnectorAuthenticationInfo>();
    }
}
