/*
 * Drives the directory's group actions through directory.Post, which takes an area, an action and
 * an input JSON fragment and gives back the HTTP status with the parsed reply, whose "Results"
 * value each check reads. Each test creates its own user and group under distinct names, and the
 * collection attribute keeps these tests from running in parallel with others in the "directory"
 * collection. Membership is checked through Groups, which returns the user's groups as raw JSON
 * text, so the assertions look for the group's name as a substring.
 */
using System.Net;

[Collection("directory")]
public class GroupTests(AdDirectory directory)
{
    [Fact]
    public async Task AGroupGetsAndLosesAMemberAndAUsersGroupsAreListed()
    {
        // The user's creation is not checked here; it only has to exist as a member for the group
        // calls below.
        await directory.Post("UserMethods", "CreateUserAccount", "\"input\":{\"LoginName\":\"guser\",\"DisplayName\":\"Gus User\",\"LastName\":\"User\",\"Container\":\"People\",\"Enabled\":true}");
        var (status, body) = await directory.Post("GroupMethods", "CreateGroup", "\"input\":{\"LoginName\":\"Editors\",\"Description\":\"Edits\",\"GroupType\":\"Global\",\"SecurityGroup\":true}");
        // Each assertion passes the reply's JSON as its message, so a failure shows what the
        // server answered.
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());

        (status, body) = await directory.Post("UserToGroupMethods", "AddUserAccountToGroup", "\"input\":{\"Username\":\"guser\",\"GroupName\":\"Editors\"}");
        // Results is read as a bool: true when the call changed the membership, while adding a
        // membership that already exists returns false, as the next test shows.
        Assert.True(status == HttpStatusCode.OK && (bool)body!["Results"]!, body?.ToJsonString());
        Assert.Contains("Editors", await Groups("guser"));

        (status, body) = await directory.Post("UserToGroupMethods", "RemoveUserAccountFromGroup", "\"input\":{\"Username\":\"guser\",\"GroupName\":\"Editors\"}");
        Assert.True(status == HttpStatusCode.OK && (bool)body!["Results"]!, body?.ToJsonString());
        Assert.DoesNotContain("Editors", await Groups("guser"));
    }

    [Fact]
    public async Task AGroupsDescriptionIsUpdatedAndItsNameMatchesInAnyLetterCase()
    {
        await directory.Post("UserMethods", "CreateUserAccount", "\"input\":{\"LoginName\":\"wuser\",\"DisplayName\":\"Wes User\",\"LastName\":\"User\",\"Container\":\"People\",\"Enabled\":true}");
        await directory.Post("GroupMethods", "CreateGroup", "\"input\":{\"LoginName\":\"Writers\",\"Description\":\"Writes\",\"GroupType\":\"Global\",\"SecurityGroup\":true}");
        var (status, body) = await directory.Post("GroupMethods", "UpdateGroup", "\"input\":{\"LoginName\":\"Writers\",\"Description\":\"Writes books\",\"GroupType\":\"Global\",\"SecurityGroup\":true}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        (status, body) = await directory.Post("GroupMethods", "GetGroupProperties", "\"input\":{\"GroupName\":\"Writers\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.Equal("Writes books", (string)body!["Results"]!["Description"]);
        (status, body) = await directory.Post("GroupMethods", "GetGroup", "\"input\":{\"GroupName\":\"Writers\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.Equal("Writes books", (string)body!["Results"]!["Description"]);

        (status, body) = await directory.Post("UserToGroupMethods", "AddUserAccountToGroup", "\"input\":{\"Username\":\"wuser\",\"GroupName\":\"Writers\"}");
        Assert.True(status == HttpStatusCode.OK && (bool)body!["Results"]!, body?.ToJsonString());
        (status, body) = await directory.Post("UserToGroupMethods", "AddUserAccountToGroup", "\"input\":{\"Username\":\"wuser\",\"GroupName\":\"writers\"}");
        Assert.True(status == HttpStatusCode.OK && !(bool)body!["Results"]!, body?.ToJsonString());
        (status, body) = await directory.Post("UserToGroupMethods", "RemoveUserAccountFromGroup", "\"input\":{\"Username\":\"wuser\",\"GroupName\":\"WRITERS\"}");
        Assert.True(status == HttpStatusCode.OK && (bool)body!["Results"]!, body?.ToJsonString());
        Assert.DoesNotContain("Writers", await Groups("wuser"));
    }

    [Fact]
    public async Task ALoadedSecurityGroupIsMadeADistributionGroup()
    {
        await directory.Post("GroupMethods", "CreateGroup", "\"input\":{\"LoginName\":\"Readers\",\"GroupType\":\"GlobalGroup\",\"SecurityGroup\":true}");
        var (status, body) = await directory.Post("GroupMethods", "GetGroupProperties", "\"input\":{\"GroupName\":\"Readers\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        (status, body) = await directory.Post("GroupMethods", "UpdateGroup", $"\"input\":{{\"LoginName\":\"Readers\",\"GroupType\":\"{body!["Results"]!["GroupType"]}\",\"SecurityGroup\":false}}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        (status, body) = await directory.Post("GroupMethods", "GetGroupProperties", "\"input\":{\"GroupName\":\"Readers\"}");
        // Turning SecurityGroup off must leave GroupType read back as the string "2".
        Assert.Equal("2", (string)body!["Results"]!["GroupType"]);
    }

    private async Task<string> Groups(string user)
    {
        var (status, body) = await directory.Post("UserMethods", "RetrieveGroupsForUserAccount", $"\"input\":{{\"Username\":\"{user}\"}}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        return body!["Results"]!.ToJsonString();
    }
}
