using System.ComponentModel;
using System.DirectoryServices.AccountManagement;

using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class GroupsV2
        {
            public partial record struct CreateGroupInput(
                [property: DisplayName("Group name")]
                string LoginName,
                [property: DisplayName("Email address")]
                string EmailAddress,
                [property: DisplayName("Managed by name")]
                string ManageByName,
                [property: DisplayName("Group type")]
                string GroupType,
                [property: DisplayName("Security group")]
                bool SecurityGroup,
                [property: DisplayName("Description")]
                string Description,
                [property: DisplayName("Notes")]
                string Notes);
        }
    }
}
