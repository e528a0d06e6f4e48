/*
 * Answers environment queries from a FlowSession: client type, size and device id come from the
 * session's FlowClient context, and the custom property and role tree lists are chosen by
 * ApplicationPackageId. An empty id selects the session's environment-level lists. Any other id is
 * looked up in the per-package dictionaries, and a new empty list is returned when the dictionary
 * is null or lacks the key. Lists that are found are returned as the session's own instances, not
 * copies.
 */
using ElbeRix.Flow.Communication.DC;
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Client
{
    public class FlowSessionEnvironmentInformationSupplier : IEnvironmentInformationSupplier
    {
        private readonly FlowSession _session;

        public FlowSessionEnvironmentInformationSupplier(FlowSession session)
        {
            _session = session;
        }

        public FlowSessionEnvironmentInformationSupplier(FlowSession session, Guid applicationPackageId)
        {
            _session = session;
            ApplicationPackageId = applicationPackageId;
        }

        /// <summary>
        /// Settable after construction, so the package-keyed properties change with it; the
        /// one-argument constructor leaves it at Guid.Empty.
        /// </summary>
        public Guid ApplicationPackageId { get; set; }

        public SharedClientType ClientType { get { return _session.FlowClient.ClientContext.ClientType; } }
        public SharedClientSize ClientSize { get { return _session.FlowClient.ClientContext.ClientSize; } }
        /// <summary>
        /// Rebuilt on every read from all values of the enum, cast back to the enum type.
        /// </summary>
        public List<SharedClientType> ClientTypes { get { return EnumHelper.GetValues(typeof(SharedClientType)).Cast<SharedClientType>().ToList(); } }
        public List<SharedClientSize> ClientSizes { get { return EnumHelper.GetValues(typeof(SharedClientSize)).Cast<SharedClientSize>().ToList(); } }
        public string DeviceId { get { return _session.FlowClient.ClientContext.DeviceId; } }
        /// <summary>
        /// Hard-coded true; no connectivity is checked here.
        /// </summary>
        public bool IsOnline { get { return true; } }
        public List<SharedCustomProperty> CustomProperties
        {
            get
            {
                if (ApplicationPackageId == Guid.Empty)
                    return _session.EnvironmentCustomProperties;

                if (_session.AllGlobalCustomProperties == null)
                    return new List<SharedCustomProperty>();

                // For example, an id mapped to a two-item list returns that same list, while an
                // unmapped id yields a fresh empty list, so adding to it changes nothing in the
                // session.
                return _session.AllGlobalCustomProperties.ContainsKey(ApplicationPackageId) ? 
                    _session.AllGlobalCustomProperties[ApplicationPackageId] : 
                    new List<SharedCustomProperty>();
            }
        }
        public List<SharedCustomUserProperty> CustomUserProperties
        {
            get
            {
                if (ApplicationPackageId == Guid.Empty)
                    return _session.EnvironmentCustomUserProperties;

                if (_session.AllUserCustomProperties == null)
                    return new List<SharedCustomUserProperty>();

                return _session.AllUserCustomProperties.ContainsKey(ApplicationPackageId) ? 
                    _session.AllUserCustomProperties[ApplicationPackageId] : 
                    new List<SharedCustomUserProperty>();
            }
        }
        public List<string> UserRoles { get { return _session.AllUserRoles; } }
        public List<SharedRoleTree> RoleTrees
        {
            get
            {
                if (ApplicationPackageId == Guid.Empty)
                    return _session.EnvironmentRolesTrees;

                if (_session.AllRoleTrees == null)
                    return new List<SharedRoleTree>();

                return _session.AllRoleTrees.ContainsKey(ApplicationPackageId) ? 
                    _session.AllRoleTrees[ApplicationPackageId] : 
                    new List<SharedRoleTree>();
            }
        }
        public List<SharedSystemUser> SystemUsers { get { return _session.SystemUsers; } }
        /// <summary>
        /// Upper-cased with the current culture's rules; after a secure pack Login is empty and
        /// stays empty here.
        /// </summary>
        public string Login { get { return _session.Login.ToUpper(); } }
        public string LanguageCode { get { return _session.LanguageCode; } }
        public List<SharedPublicUserInformation> PublicUserInformation { get { return _session.PublicUserInformation; } }
        /// <summary>
        /// Copies into a new list on every read, so callers can modify the result without touching
        /// the session's list.
        /// </summary>
        public List<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfos { get { return _session.OpenIdAuthenticationInfos.ToList(); } }
    }
}
