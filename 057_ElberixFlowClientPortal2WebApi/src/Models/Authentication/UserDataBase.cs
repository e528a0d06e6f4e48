/*
 * Base model holding only a user name, which UserData extends.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class UserDataBase
    {
        public string UserName { get; set; }
    }
}
