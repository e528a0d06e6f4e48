using System.Diagnostics.CodeAnalysis;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System.ComponentModel;

namespace Elberix.Connector.AD.Areas.Operations;

#nullable enable

/// <summary>
/// General Active Directory Operations
/// </summary>
[DisplayName("ActiveDirectoryMethods")]
[Container<ActiveDirectoryOperations>("5AFA768D-BF22-4A5F-933D-B36ABBA777E3")]
public class ActiveDirectoryOperations
{
    /// <summary>
    /// Operations for managing Users
    /// </summary>
    [DisplayName("Users")]
    [Description("Operations for managing Users")]
    [Container<ActiveDirectoryOperations.UsersV2>("E711CA33-B267-4B29-B160-9699227F649C")]
    [ODataContainer("UserMethods")]
    public class UsersV2 : ActiveDirectoryOperations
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
        
        public record struct RetrieveGroupsForUserAccountInput(
            string Username);
    }
}
