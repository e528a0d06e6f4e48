using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Resources;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Common.Extensions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Shared.Services;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace Elberix.Connector.AD.Areas.Operations;


public partial class ActiveDirectoryOperations
{
    public partial class GroupsV2 : ActiveDirectoryOperations
    {
        public partial struct CreateGroupInput : IEquatable<CreateGroupInput>
        {
            /// <summary>
            /// Combines the seven fields in the same order Equals compares them, so equal inputs
            /// always yield equal hashes. Null strings hash to zero through the default comparer.
            /// The multiply may overflow; in an unchecked context it wraps, which is intended for
            /// hashing.
            /// </summary>
            public override readonly int GetHashCode()
            {
                var strings = EqualityComparer<string>.Default;
                var hash = strings.GetHashCode(bpm);
                hash = hash * -1521134295 + strings.GetHashCode(bpn);
                hash = hash * -1521134295 + strings.GetHashCode(bpo);
                hash = hash * -1521134295 + strings.GetHashCode(bpp);
                hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(bpq);
                hash = hash * -1521134295 + strings.GetHashCode(bpr);
                hash = hash * -1521134295 + strings.GetHashCode(bps);
                return hash;
            }

            /// <summary>
            /// Boxed comparison only succeeds against another CreateGroupInput; any other type or
            /// null returns false.
            /// </summary>
            public override readonly bool Equals(object obj) => obj is CreateGroupInput other && Equals(other);

            /// <summary>
            /// Ordinal string comparison, so names differing only in case are unequal even though
            /// directory lookups may treat them as the same group.
            /// </summary>
            public readonly bool Equals(CreateGroupInput other) =>
                bpm == other.bpm
                && bpn == other.bpn
                && bpo == other.bpo
                && bpp == other.bpp
                && bpq == other.bpq
                && bpr == other.bpr
                && bps == other.bps;

            /// <summary>
            /// Reads through the public properties rather than the backing fields, so any logic in
            /// those properties applies to deconstructed values.
            /// </summary>
            public readonly void Deconstruct(out string LoginName, out string EmailAddress, out string ManageByName, out string GroupType, out bool SecurityGroup, out string Description, out string Notes)
            {
                LoginName = this.LoginName;
                EmailAddress = this.EmailAddress;
                ManageByName = this.ManageByName;
                GroupType = this.GroupType;
                SecurityGroup = this.SecurityGroup;
                Description = this.Description;
                Notes = this.Notes;
            }
        }

        public record struct GetGroupInput([property: DisplayName("Group name")] string GroupName);

        public record struct GetGroupPropertiesInput([property: DisplayName("Group name")] string GroupName);

        /// <summary>
        /// OnlyEnabled is three-state: true selects enabled groups, false disabled ones, null
        /// applies no enabled filter.
        /// </summary>
        public record struct GetListOfGroupsBasedOnCriteriaInput(
            string Criteria,
            [property: DisplayName("Get enabled (true), disabled (false) or all (not set)")] bool? OnlyEnabled);

        public record struct GetListOfGroupsBasedOnCriteriaByLoginNameInput(
            string Criteria,
            [property: DisplayName("Get enabled (true), disabled (false) or all (not set)")] bool? OnlyEnabled);

        public record struct GroupExistsInput([property: DisplayName("Group name")] string GroupName);

        public record struct RemoveGroupInput([property: DisplayName("Group name")] string GroupName);

        /// <summary>
        /// LoginName is shown to callers as "Group name"; the fields mirror CreateGroupInput so an
        /// update carries the full group shape.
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
