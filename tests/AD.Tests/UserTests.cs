/*
 * Drives the directory's user actions through directory.Post, as the group tests do, with two
 * helpers: Property returns one attribute as a string and Check returns an action's boolean
 * Results. The tests cover a user's life from creation to removal, passwords and their expiry,
 * error replies that come back as 400 with a message, and one direct call on
 * ActiveDirectoryOperations.Users with a wrong bind password.
 */
using System.Net;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations;
using Elberix.Connector.Service.Core.Areas.Execution.Model;

[Collection("directory")]
public class UserTests(AdDirectory directory)
{
    private async Task<string> Property(string user, string property)
    {
        // The doubled braces give literal JSON braces; user and property go in unescaped, so they
        // must hold no quote or backslash.
        var (status, body) = await directory.Post("UserMethods", "GetUserProperty", $"\"input\":{{\"Username\":\"{user}\",\"PropertyName\":\"{property}\"}}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        return (string)body!["Results"];
    }

    private async Task<bool> Check(string action, string parameters)
    {
        var (status, body) = await directory.Post("UserMethods", action, parameters);
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        // The cast to bool fails the test if Results is not a boolean.
        return (bool)body!["Results"]!;
    }

    [Fact]
    public async Task AUserIsCreatedUpdatedRenamedMovedAndRemoved()
    {
        var (status, body) = await directory.Post("UserMethods", "CreateUserAccount", "\"input\":{\"LoginName\":\"cuser\",\"FirstName\":\"Carl\",\"LastName\":\"User\",\"DisplayName\":\"Carl User\",\"Container\":\"People\",\"Enabled\":true}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        // FirstName is stored as givenName, which this check reads back.
        Assert.Equal("Carl", await Property("cuser", "givenName"));

        (status, body) = await directory.Post("UserMethods", "UpdateUserAccount", "\"input\":{\"LoginName\":\"cuser\",\"FirstName\":\"Carla\",\"LastName\":\"User\",\"Title\":\"Engineer\",\"Enabled\":true}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.Equal("Engineer", await Property("cuser", "title"));

        (status, body) = await directory.Post("UserMethods", "UserRename", "\"input\":{\"Username\":\"cuser\",\"NewUserName\":\"Carla User\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.True(await Check("CheckIfUserExistsByCommonName", "\"input\":{\"CommonName\":\"Carla User\"}"));

        (status, body) = await directory.Post("UserMethods", "MoveUser", "\"input\":{\"Username\":\"cuser\",\"NewLocationDn\":\"ou=Staff,dc=elberix,dc=test\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        // The expected name joins the renamed common name to the new location; letter case is
        // ignored in the comparison.
        Assert.Equal("cn=Carla User,ou=Staff,dc=elberix,dc=test", await Property("cuser", "distinguishedName"), ignoreCase: true);

        (status, body) = await directory.Post("UserMethods", "RemoveUser", "\"input\":{\"Username\":\"cuser\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.False(await Check("UserExists", "\"input\":{\"Username\":\"cuser\"}"));
    }

    [Fact]
    public async Task APasswordIsResetChangedAndExpiredAndCredentialsAreChecked()
    {
        await directory.Post("UserMethods", "CreateUserAccount", "\"input\":{\"LoginName\":\"puser\",\"DisplayName\":\"Pia User\",\"LastName\":\"User\",\"Container\":\"People\",\"Enabled\":true}");
        var (status, body) = await directory.Post("UserMethods", "ResetUserPassword", "\"input\":{\"Username\":\"puser\",\"Password\":\"First-1\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.True(await Check("CheckUserCredentials", "\"input\":{\"Username\":\"puser\",\"Password\":\"First-1\"}"));
        // A wrong password must give false rather than an error status.
        Assert.False(await Check("CheckUserCredentials", "\"input\":{\"Username\":\"puser\",\"Password\":\"wrong\"}"));

        (status, body) = await directory.Post("UserMethods", "ChangeUserPassword", "\"input\":{\"Username\":\"puser\",\"OldPassword\":\"First-1\",\"NewPassword\":\"Second-2\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.True(await Check("CheckUserCredentials", "\"input\":{\"Username\":\"puser\",\"Password\":\"Second-2\"}"));
        // The expiry is parsed with the current culture; the range brackets 42 days after the
        // change with a day's slack on each side.
        var expires = DateTime.Parse(await ExpirationDate("puser"));
        Assert.InRange(expires, DateTime.Now.AddDays(41), DateTime.Now.AddDays(43));

        (status, body) = await directory.Post("UserMethods", "SetUserProperty", "\"input\":{\"Username\":\"puser\",\"PropertyName\":\"pwdLastSet\",\"Value\":\"0\"}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        Assert.True(DateTime.Parse(await ExpirationDate("puser")) < DateTime.Now);
    }

    private async Task<string> ExpirationDate(string user)
    {
        var (status, body) = await directory.Post("UserMethods", "GetPasswordExpirationDate", $"\"input\":{{\"Username\":\"{user}\"}}");
        Assert.True(status == HttpStatusCode.OK, body?.ToJsonString());
        return (string)body!["Results"];
    }

    [Fact]
    public async Task AUserInAnUnknownContainerIsNotReportedCreated()
    {
        var (status, body) = await directory.Post("UserMethods", "CreateUserAccount", "\"input\":{\"LoginName\":\"nuser\",\"DisplayName\":\"Nia User\",\"LastName\":\"User\",\"Container\":\"Nowhere\",\"Enabled\":true}");
        // An unknown container must fail with 400 and a message naming it, and the check below
        // confirms no user was left behind.
        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.Contains("Container (Nowhere) not found", body!.ToJsonString());
        Assert.False(await Check("UserExists", "\"input\":{\"Username\":\"nuser\"}"));
    }

    [Fact]
    public async Task AnEmptyUserNameIsRefused()
    {
        // The empty name must produce a 400 reply carrying the message below rather than a result.
        var (status, body) = await directory.Post("UserMethods", "RemoveUser", "\"input\":{\"Username\":\"\"}");
        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.Contains("No username provided", body!.ToJsonString());
    }

    [Fact]
    public async Task AnUnknownUserIsNotReportedActivated()
    {
        var (status, body) = await directory.Post("UserMethods", "ActivateUserAccount", "\"input\":{\"Username\":\"nobody\",\"Enable\":true}");
        Assert.Equal(HttpStatusCode.BadRequest, status);
        // The error text sits under error.message in the reply body.
        Assert.Equal("User 'nobody' not found", (string)body!["error"]!["message"]);
    }

    [Fact]
    public void AFailedBindIsNotListedAsNoUsers()
    {
        // The connector is built directly with a configuration whose bind password is wrong,
        // bypassing the HTTP layer.
        var configuration = new ADConnectorConfiguration { LDAPPath = $"LDAP://{directory.Server}/dc=elberix,dc=test", DomainName = directory.Server, LDAPUser = "cn=admin,dc=elberix,dc=test", LDAPPassword = "wrong" };
        var users = new ActiveDirectoryOperations.Users(ExecutionContext<ADConnectorConfiguration>.GetInternalContext(configuration));
        // Any exception passes: the test only requires that a failed bind is raised rather than
        // returned as an empty list; the three criteria are null.
        Assert.ThrowsAny<Exception>(() => users.GetListOfUsersBasedOnCriteria(null, null, null));
    }
}
