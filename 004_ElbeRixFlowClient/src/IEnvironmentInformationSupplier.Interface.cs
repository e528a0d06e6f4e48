namespace ElbeRix.Flow.Client
{
	using Framework.Util;
	using Communication.DC;
    using Communication.DC.Administration;
    using Communication.DC.Administration.Branding;
    using Communication.DC.Authentication;
	using System.Collections.Generic;

	/// <summary>
	/// Interface for supplying information about the environment. The user must set all
	/// the properties before accessing.
	/// </summary>
	public interface IEnvironmentInformationSupplier
	{
        /// <summary>
        /// Gets the user information of all users.
        /// </summary>
        List<SharedPublicUserInformation> PublicUserInformation { get; }

        /// <summary>
        /// Like the other members, this must be set before it is read, as the summary above says.
        /// </summary>
        List<SharedCustomProperty> CustomProperties { get; }

        List<SharedCustomUserProperty> CustomUserProperties { get; }

        List<string> UserRoles { get; }

		List<SharedRoleTree> RoleTrees { get; }

        List<SharedSystemUser> SystemUsers { get; }

		/// <summary>
		/// Client type and size of this device; the plural lists hold every value known.
		/// </summary>
		SharedClientType ClientType { get; }

		SharedClientSize ClientSize { get; }

		List<SharedClientType> ClientTypes { get; }

		List<SharedClientSize> ClientSizes { get; }

        /// <summary>
        /// Gets the device id.
        /// </summary>
        /// <value>The device id.</value>
        string DeviceId { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is online or not.
		/// </summary>
		bool IsOnline { get; }

		/// <summary>
		/// Gets the currentlyLoggedIn users login.
		/// </summary>
		string Login { get; }

        /// <summary>
        /// Gets the language code.
        /// </summary>
        string LanguageCode { get; }

        /// <summary>
        /// Handles the token service information.
        /// </summary>
        IMaybe<SharedOpenIdAuthenticationInfo> OpenIdAuthenticationInfo { get; }
	}
}
