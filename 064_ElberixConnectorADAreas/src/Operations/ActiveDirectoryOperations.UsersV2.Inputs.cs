using System.Diagnostics.CodeAnalysis;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System.ComponentModel;

namespace Elberix.Connector.AD.Areas.Operations;

#nullable enable

/// <summary>
/// General Active Directory Operations
/// </summary>
public partial class ActiveDirectoryOperations
{
    /// <summary>
    /// Operations for managing Users
    /// </summary>
    public partial class UsersV2 : ActiveDirectoryOperations
    {
        /// <summary>
        /// Bundles the account name and the property to read in one input; DisplayName on
        /// PropertyName only changes the label shown for the field.
        /// </summary>
        public record struct GetUserPropertyInput(
            string Username,
            [property: DisplayName("Property name")]
            string PropertyName);
        
        /// <summary>
        /// Value is always a string, whatever the type of the target property.
        /// </summary>
        public record struct SetUserPropertyInput(
            string Username,
            [property: DisplayName("Property name")]
            string PropertyName,
            string Value);
        
        public record struct GetPropertyForUsersInGroupInput(
            [property: DisplayName("Group name")]
            string GroupName,
            [property: DisplayName("Property name")]
            string PropertyName);
        
        /// <summary>
        /// PropertyNames is one string rather than a list, so callers pass several names joined by
        /// Delimiter.
        /// </summary>
        public record struct GetPropertyForUsersInGroupExtInput(
            [property: DisplayName("Group name")]
            string GroupName,
            [property: DisplayName("Property names")]
            string PropertyNames,
            string Delimiter);
        
        public record struct GetUsersForGroupInput(
            [property: DisplayName("Group name")]
            string GroupName);
        
        /// <summary>
        /// DaysToExpire is a plain int with no range check here, so zero or negative values reach
        /// the operation unchanged.
        /// </summary>
        public record struct GetUsersWithPasswordAboutToExpireInput(
            [property: DisplayName("Days to expire")]
            int DaysToExpire);
        
        public record struct ObjectExistsInput(
            [property: DisplayName("Object name")]
            string ObjectName);
        
        public record struct RemoveUserInput(
            string Username);
        
        /// <summary>
        /// The new password travels in this record as plain text.
        /// </summary>
        public record struct ResetUserPasswordInput(
            string Username,
            [property: DisplayName("New password")]
            string Password);
        
        public partial record struct RetrieveGroupsForUserAccountInput(
            string Username);
        
        /// <summary>
        /// Returns a list of user accounts based on the search criteria provided (wildcards can be used).
        /// </summary>
        /// <param name="Criteria">Search criteria (like 'first name, last name or username').</param>
        /// <param name="AccountName">Account name.</param>
        /// <param name="OnlyEnabled">Get enabled (true), disabled (false) or all (not set).</param>
        public record struct GetListOfUsersBasedOnCriteriaInput(
            [FromODataBody] string? Criteria,
            [property: DisplayName("Account name")]
            [FromODataBody] string? AccountName,
            [property: DisplayName("Get enabled (true), disabled (false) or all (not set)")]
            [FromODataBody] bool? OnlyEnabled);
        
        /// <summary>
        /// Gets the password expiration date of a user.
        /// </summary>
        /// <param name="Username">User logon name (without domain specification).</param>
        /// <remarks>Will only work for domain users, not for local users.</remarks>
        public record struct GetPasswordExpirationDateInput(
            [FromODataBody] string? Username);
        
        /// <summary>
        /// Gets the user properties of a user.
        /// </summary>
        /// <param name="Username">User logon name (without domain specification).</param>
        public record struct GetUserPropertiesInput(
            [FromODataBody] string? Username);
    }
}
