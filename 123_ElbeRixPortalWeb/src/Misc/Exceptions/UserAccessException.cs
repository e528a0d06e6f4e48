/*
 * An exception type with no members beyond those inherited from Exception.
 */
using System;

namespace ElbeRix.Portal.Web.Misc.Exceptions
{
    public class UserAccessException : Exception
    {
    }
}
