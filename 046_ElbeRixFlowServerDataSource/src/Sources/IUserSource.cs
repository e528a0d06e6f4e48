using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

/// <summary>
/// Storage contract for users, profiles, roles, custom properties, connector settings and failed
/// sign-in attempts.
/// </summary>
public interface IUserSource
{
	ServerUser GetUserOrNull( string login );

	/// <summary>
	/// Returns only the roles assigned to the login directly, which can differ from what the role
	/// trees grant.
	/// </summary>
	List<string> GetExplicitRoles( string login );

	/// <summary>
	/// Gets a role tree which can be one role
	/// or multiple roles where the first role is parent of its next role.
	/// </summary>
	List<SharedRoleTree> GetRoleTrees();

	/// <summary>
	/// Stores the supplied user if not already present or updates the values of the known user.
	/// </summary>
	/// <param name="user">Information about the user.</param>
	void StoreOrUpdateUser( ServerUser user );

	/// <summary>
	/// Grant the supplied role to a user.
	/// </summary>
	/// <param name="user">Information about the user.</param>
	/// <param name="roles">The list of roles to grant.</param>
	void Grant( ServerUser user, IEnumerable<string> roles );

	/// <summary>
	/// Gets a list of users that are a member of atleast one of the specified roles.
	/// </summary>
	/// <returns>A list of users.</returns>
	List<ServerUser> GetUsersByRoles( IEnumerable<string> roles );

	/// <summary>
	/// Gets a list of users that are Flow Administrative profiles.
	/// </summary>
	/// <returns>A list of users.</returns>
	List<ServerUser> GetUserProfiles();

	/// <summary>
	/// Narrows the profile list to one user type.
	/// </summary>
	List<ServerUser> GetUserProfilesByType(SharedUserType type);

	/// <summary>
	/// Gets a list of unique groups that are assigned to any user.
	/// </summary>
	/// <returns>A list of groups.</returns>
	[System.Obsolete("This is so horribly inefficient, we just have to get rid of it.")]
	List<string> GetUserGroups();

	/// <summary>
	/// Stores the supplied user profile in the database.
	/// </summary>
	/// <param name="profile">The user profile to save.</param>
	/// <param name="ignoreConflicts">When set to <c>true</c> conflicts (eg. unique index violations) are ignored and thierfore not considered as error. When set to <c>false</c> an map error exception is thrown.</param>
	bool SaveUserProfile( ServerUser profile, bool ignoreConflicts = false );

	/// <summary>
	/// Stores the supplied user profiles in the database.
	/// </summary>
	/// <param name="profiles">The user profiles to save.</param>
	/// <param name="ignoreConflicts">When set to <c>true</c> conflicts (eg. unique index violations) are ignored and thierfore not considered as error. When set to <c>false</c> an map error exception is thrown.</param>
	bool SaveUserProfiles( IEnumerable<ServerUser> profiles, bool ignoreConflicts = false );

	/// <summary>
	/// Saves the supplied role tree.
	/// </summary>
	/// <param name="tree">The tree to save.</param>
	void SaveRoleTree( SharedRoleTree tree );

	/// <summary>
	/// Deletes the supplied user profile.
	/// </summary>
	/// <param name="sharedUserProfile">The user profile to delete.</param>
	void DeleteUserProfile( ServerUser sharedUserProfile );

	/// <summary>
	/// Deletes the supplied role tree.
	/// </summary>
	/// <param name="sharedRoleTree">The role tree to delete.</param>
	void DeleteRoleTree( SharedRoleTree sharedRoleTree );

	/// <summary>
	/// Sets the supplied role as only role for the supplied user profile.
	/// </summary>
	/// <param name="profile">The user profile.</param>
	/// <param name="roles">The roles.</param>
	void SetRoles( string profile, IEnumerable<SharedRole> roles );

	/// <summary>
	/// Sets the supplied roles as only roles for the supplied user profile.
	/// </summary>
	/// <param name="userAndRoles">The user profiles and related roles.</param>
	void SetRoles( Dictionary<string, List<SharedRole>> userAndRoles );

	/// <summary>
	/// Gets a list of configured custom properties.
	/// </summary>
	List<SharedCustomProperty> GetCustomProperties();

	/// <summary>
	/// Gets a list of user's custom properties with values. Each property name belongs at most to one user,
	/// there are no two custom property names same for two separate users (e.g. it can by email).
	/// </summary>
	List<SharedCustomUserProperty> GetCustomUserProperties( string login );

	/// <summary>
	/// Gets a dictionary of user login and properties lists.
	/// User login, there is at most one for each user login.
	/// </summary>
	Dictionary<string, List<SharedCustomUserProperty>> GetCustomUsersProperties( IEnumerable<string> logins );

	/// <summary>
	/// Stores the supplied custom property definition.
	/// </summary>
	/// <param name="prop">The property to save.</param>
	void SaveCustomProperty( SharedCustomProperty prop );

	/// <summary>
	/// Stores the supplied user with custom properties.
	/// </summary>
	/// <param name="props">The properties to save.</param>
	void SaveCustomUserProperties( IReadOnlyCollection<SharedCustomUserProperty> props );

	/// <summary>
	/// Deletes the customn property.
	/// </summary>
	/// <param name="name">The name of the property to delete.</param>
	void DeleteCustomProperty( string name );

	/// <summary>
	/// Deletes the customn property for the specified user.
	/// </summary>
	/// <param name="name">The name of the property to delete.</param>
	/// <param name="login">The user.</param>
	void DeleteCustomUserProperty( string name, string login );

	/// <summary>
	/// Gets a list of configured connector user settings.
	/// </summary>
	IReadOnlyCollection<SharedConnectorUserSettings> GetConnectorUserSettings( string login );

	/// <summary>
	/// Gets a dictionary of connector user settings indexed by user login.
	/// </summary>
	Dictionary<string, List<SharedConnectorUserSettings>> GetConnectorUsersSettings(IEnumerable<string> logins);

	/// <summary>
	/// Stores the supplied user connector settings.
	/// </summary>
	/// <param name="settings">The settings to save.</param>
	void SaveConnectorUserSettings( IReadOnlyCollection<SharedConnectorUserSettings> settings );

	/// <summary>
	/// Removes stored last known AD users from the data source.
	/// </summary>
	/// <param name="logins">A list of user logins.</param>
	void ClearAdUsers( IEnumerable<string> logins );

	/// <summary>
	/// Failed attempts recorded for one login; these build up until ClearFailedLoginAttemptsForUser
	/// removes them.
	/// </summary>
	IEnumerable<ServerLoginFailureRecord> GetFailedLoginAttemptsForUser( string login );

	/// <summary>
	/// Each call adds one more record for the login given in the record.
	/// </summary>
	void AddFailedLoginAttemptForUser( ServerLoginFailureRecord loginFailureRecord );

	/// <summary>
	/// Removes every failed attempt recorded for the login.
	/// </summary>
	void ClearFailedLoginAttemptsForUser( string login );
}
