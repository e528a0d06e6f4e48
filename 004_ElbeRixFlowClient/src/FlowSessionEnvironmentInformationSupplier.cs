/*
 * Exposes a flow session and a token supplier as an IEnvironmentInformationSupplier. Most members
 * read from the session on every access, so they follow the session's current state and are not
 * captured at construction. Custom properties, custom user properties and role trees share one
 * rule. With an empty package id they return the session's environment-wide list; if that is null
 * they flatten the per-package dictionary, and if both are absent they return null. With a package
 * id set they return that package's entry, or a new empty list. OpenID information prefers the
 * token supplier over the session's stored value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    public class FlowSessionEnvironmentInformationSupplier : IEnvironmentInformationSupplier
    {
        private readonly IFlowSession _session;
        private readonly ITokenSupplier _tokenSupplier;

        /// <summary>
        /// ClientTypes and ClientSizes list every value of their enums, built once per instance and
        /// independent of the session.
        /// </summary>
        public List<SharedClientType> ClientTypes { get; } = Enum.GetValues(typeof(SharedClientType)).Cast<SharedClientType>().ToList();
        public List<SharedClientSize> ClientSizes { get; } = Enum.GetValues(typeof(SharedClientSize)).Cast<SharedClientSize>().ToList();

        public FlowSessionEnvironmentInformationSupplier(IFlowSession session, ITokenSupplier tokenSupplier, Guid applicationPackageId)
        {
            _session = session;
            _tokenSupplier = tokenSupplier;
            ApplicationPackageId = applicationPackageId;
        }

        public Guid ApplicationPackageId { get; }
        /// <summary>
        /// Each read goes through FlowClient.ClientContext on the session; nothing here checks that
        /// chain for null.
        /// </summary>
        public SharedClientType ClientType => _session.FlowClient.ClientContext.ClientType;
        public SharedClientSize ClientSize => _session.FlowClient.ClientContext.ClientSize;
        public string DeviceId => _session.FlowClient.ClientContext.DeviceId;
        /// <summary>
        /// IsOnline is fixed at true for this supplier.
        /// </summary>
        public bool IsOnline => true;

        public List<SharedCustomProperty> CustomProperties
        {
            get
            {
                // Guid.Empty selects the environment-wide view. Example: with no environment list
                // and a global dictionary holding two packages of 3 and 2 properties, the result
                // is a single new list of 5, in dictionary enumeration order.
                if (ApplicationPackageId == Guid.Empty)
                {
                    var allCustomProperties = _session.EnvironmentCustomProperties;
                    if (allCustomProperties == null)
                    {
                        var globalCustomProperties = _session.AllGlobalCustomProperties;
                        if (globalCustomProperties == null) return null;
                        allCustomProperties = globalCustomProperties.SelectMany(x => x.Value).ToList();
                    }
                    return allCustomProperties;
                }
                // With a package id set the result is never null. A missing dictionary or a
                // missing key both give a fresh empty list, while a found entry is returned as the
                // session's own list, not a copy.
                if (_session.AllGlobalCustomProperties == null) return new List<SharedCustomProperty>();
                return _session.AllGlobalCustomProperties.TryGetValue(ApplicationPackageId, out var list) ? list : new List<SharedCustomProperty> ();
            }
        }
        public List<SharedCustomUserProperty> CustomUserProperties
        {
            get
            {
                // Same rule as CustomProperties, applied to the environment and per-package user
                // properties.
                if (ApplicationPackageId == Guid.Empty)
                {
                    var allUserCustomProperties = _session.EnvironmentCustomUserProperties;
                    if (allUserCustomProperties == null)
                    {
                        var globalUserCustomProperties = _session.AllUserCustomProperties;
                        if (globalUserCustomProperties == null) return null;
                        allUserCustomProperties = globalUserCustomProperties.SelectMany(x => x.Value).ToList();
                    }
                    return allUserCustomProperties;
                }
                if (_session.AllUserCustomProperties == null) return new List<SharedCustomUserProperty>();
                return _session.AllUserCustomProperties.TryGetValue(ApplicationPackageId, out var list) ? list : new List<SharedCustomUserProperty>();
            }
        }
        public List<string> UserRoles => _session.AllUserRoles;
        public List<SharedRoleTree> RoleTrees
        {
            get
            {
                // Same rule again, applied to role trees.
                if (ApplicationPackageId == Guid.Empty)
                {
                    var allRolesTrees = _session.EnvironmentRolesTrees;
                    if (allRolesTrees == null)
                    {
                        var globalRolesTrees = _session.AllRoleTrees;
                        if (globalRolesTrees == null) return null;
                        allRolesTrees = globalRolesTrees.SelectMany(x => x.Value).ToList();
                    }
                    return allRolesTrees;
                }
                if (_session.AllRoleTrees == null) return new List<SharedRoleTree>();
                return _session.AllRoleTrees.TryGetValue(ApplicationPackageId, out var list) ? list : new List<SharedRoleTree>();
            }
        }

        public List<SharedSystemUser> SystemUsers => _session.SystemUsers;
        /// <summary>
        /// ToUpper without arguments uses the current culture's casing rules.
        /// </summary>
        public string Login => _session.Login.ToUpper();
        public string LanguageCode => _session.LanguageCode;
        public List<SharedPublicUserInformation> PublicUserInformation => _session.PublicUserInformation;

        /// <summary>
        /// A value from the token supplier wins. Only when the supplier yields none is the
        /// session's stored info wrapped, which gives an empty maybe when that info is null. The
        /// supplier is asked again on each read.
        /// </summary>
        public IMaybe<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfo =>
            _tokenSupplier.Get().TryGetValue(out var accessTokenAuthInfo) ?
                accessTokenAuthInfo.ToSome() :
                Actually.IfNotNull(_session.OpenIdAuthenticationInfo);
    }
}
