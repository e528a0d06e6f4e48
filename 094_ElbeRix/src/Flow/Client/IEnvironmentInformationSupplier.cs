/*
 * Exposes the context a client runs in as getter-only properties: public user data, custom and
 * user properties, roles, role trees, system users, and the client's type, size and device. It
 * also gives the online state, login, language code and OpenID authentication details.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Client
{
	public interface IEnvironmentInformationSupplier
	{
		List<SharedPublicUserInformation> PublicUserInformation { get; }
		List<SharedCustomProperty> CustomProperties { get; }
        List<SharedCustomUserProperty> CustomUserProperties { get; }
		List<string> UserRoles { get; }
        List<SharedRoleTree> RoleTrees { get; }
        List<SharedSystemUser> SystemUsers { get; }

	    /// <summary>
	    /// ClientType and ClientSize describe the current client as single values, while
	    /// ClientTypes and ClientSizes are lists of the same enums.
	    /// </summary>
	    SharedClientType ClientType { get; }
	    SharedClientSize ClientSize { get; }
        List<SharedClientType> ClientTypes { get; }
        List<SharedClientSize> ClientSizes { get; }
	    string DeviceId { get; }
	    bool IsOnline { get; }
	    string Login { get; }
	    string LanguageCode { get; }

        List<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfos { get; }
	}
}
