/*
 * Attribute form of NcAuthorizeActionFilter; TypeFilterAttribute resolves its constructor
 * arguments from services.
 */
using Microsoft.AspNetCore.Mvc;

namespace Elberix.Flow.Client.Portal2.Web.Api.Filters;

public class NcAuthorizeAttribute : TypeFilterAttribute
{
    public NcAuthorizeAttribute() : base(typeof(NcAuthorizeActionFilter))
    {
    }
}
