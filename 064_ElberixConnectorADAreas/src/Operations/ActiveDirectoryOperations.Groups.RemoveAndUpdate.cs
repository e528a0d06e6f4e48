/*
 * Two operations, both marked obsolete, remove a group or update its properties, and both report
 * the outcome through a returned string. An empty string means no message was produced; any other
 * text describes the problem or a caught exception. Removal checks the member count before it
 * deletes anything. Updating copies its parameters into an ADGroupDetail and returns whatever
 * message SetPropertiesForGroup produces.
 */
using System.ComponentModel;
using System.DirectoryServices.AccountManagement;
using System.Text.RegularExpressions;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Microsoft.Extensions.Logging;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    public partial class Groups : ActiveDirectoryOperations
    {
        #region Remove Group
        [DisplayName("Remove group")]
        [Description("Removes Group from Active Directory")]
        [HasSideEffects(true)]
        [Operation("60E3E948-37E3-417C-9943-513D9A9FA816", 0)]
        [Obsolete]
        public string RemoveGroup
        (
            [InputParameter("5E54F43C-5B88-401E-AEC8-66853DBF3DEA", 0)]
            [ParameterDisplayName("Group name")]
            string groupName
        )
        {
            // ret starts empty, so a delete that throws nothing returns an empty string.
            string ret = string.Empty;
            if (GetGroup(groupName, true) == null)
            {
                ret = "Group with given name does not exist";
            }

            // A group with one or more members is refused before any delete is attempted, and that
            // message is returned at once.
            int groupMembers = GroupMembersCount(groupName);
            if (groupMembers > 0)
            {
                ret = "Group cannot be deleted because it has members.";
                return ret;
            }

            try
            {
                // The group is fetched again inside the try, so a failure in either the lookup or
                // Delete becomes a message from GetExceptionMessage instead of an exception. The
                // null-conditional skips Delete when no group comes back.
                var groupPrincipal = GetGroup(groupName, true);
                groupPrincipal?.Delete();
            }
            catch (Exception e)
            {
                ret = GetExceptionMessage(e);
            }

            return ret;
        }
        #endregion
        #region Update Group
        [DisplayName("Update group")]
        [Description("Updates Active Directory Group")]
        [HasSideEffects(true)]
        [Operation("3F2E6B02-FF26-404A-BE62-13133CA2FA49", 0)]
        [Obsolete]
        public string UpdateGroup
        (
            [InputParameter("D709DEDA-1216-46A6-B2F5-DAB0513B21EF", 0)]
            [ParameterDisplayName("Group name")]
            string loginName,

            [InputParameter("5C6BFFFC-4FB1-4A19-8FE8-0513D07B51B9", 0)]
            [ParameterDisplayName("Email address")]
            string emailAddress,

            [InputParameter("85C6D461-4D49-4B4A-8063-9F0BBAA8A8AD", 0)]
            [ParameterDisplayName("Managed by name")]
            string managedByName,

            [InputParameter("31BB183A-EA78-470A-8B6E-A1397A51D520", 0)]
            [ParameterDisplayName("Group type")]
            string groupType,

            [InputParameter("1D94D233-80E4-4782-826F-E2522E4F5532", 0)]
            [ParameterDisplayName("Security group")]
            bool securityGroup,

            [InputParameter("09441BA1-3959-4A34-8375-6F7CA2BA0DB7", 0)]
            [ParameterDisplayName("Description")]
            string description,

            [InputParameter("A90D0ECA-9A5F-4963-B950-3963CAF6A5E4", 0)]
            [ParameterDisplayName("Notes")]
            string notes)
        {
            // Only the caller's arguments are set on the detail object; no existing group state is
            // read here.
            ADGroupDetail adGroup = new ADGroupDetail();
            adGroup.LoginName = loginName;
            adGroup.EmailAddress = emailAddress;
            adGroup.ManagedByName = managedByName;
            adGroup.GroupType = groupType;
            adGroup.SecurityGroup = securityGroup;
            adGroup.Description = description;
            adGroup.Notes = notes;

            // The login name is both the key that selects the target group and a value stored on
            // the detail, so the two always match.
            return SetPropertiesForGroup(adGroup.LoginName, adGroup);
        }
        #endregion

    }
}
