/*
 * Defines the input records for the GroupsV2 group operations. Each positional record struct
 * carries one operation's arguments. The property-targeted DisplayName attributes label the
 * generated properties rather than the constructor parameters. As record structs, they are value
 * types with member-wise equality.
 */
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace Elberix.Connector.AD.Areas.Operations;


public partial class ActiveDirectoryOperations
{
    public partial class GroupsV2 : ActiveDirectoryOperations
    {
        public record struct GetGroupInput([property: DisplayName("Group name")] string GroupName);

        public record struct GetGroupPropertiesInput([property: DisplayName("Group name")] string GroupName);

        /// <summary>
        /// OnlyEnabled is nullable so that it covers three cases: true selects enabled groups,
        /// false selects disabled ones, and null leaves the filter unset so all groups are
        /// returned.
        /// </summary>
        public record struct GetListOfGroupsBasedOnCriteriaInput(
            string Criteria,
            [property: DisplayName("Get enabled (true), disabled (false) or all (not set)")] bool? OnlyEnabled);

        /// <summary>
        /// Has the same shape as the criteria input above, but is a separate type for the
        /// by-login-name variant.
        /// </summary>
        public record struct GetListOfGroupsBasedOnCriteriaByLoginNameInput(
            string Criteria,
            [property: DisplayName("Get enabled (true), disabled (false) or all (not set)")] bool? OnlyEnabled);

        public record struct GroupExistsInput([property: DisplayName("Group name")] string GroupName);

        public record struct RemoveGroupInput([property: DisplayName("Group name")] string GroupName);

        /// <summary>
        /// The group is identified by LoginName, which is labelled "Group name". SecurityGroup is a
        /// plain bool, so unlike OnlyEnabled it cannot be left unset.
        /// </summary>
        public record struct UpdateGroupInput(
            [property: DisplayName("Group name")] string LoginName,
            [property: DisplayName("Email address")] string EmailAddress,
            [property: DisplayName("Managed by name")] string ManageByName,
            [property: DisplayName("Group type")] string GroupType,
            [property: DisplayName("Security group")] bool SecurityGroup,
            [property: DisplayName("Description")] string Description,
            [property: DisplayName("Notes")] string Notes);
    }
}
