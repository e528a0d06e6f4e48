/*
 * Exception for a page that does not exist, carrying a fixed message.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class PageNotFoundException: Exception
    {
        public PageNotFoundException(): base("The page you are trying to access doesn't exist")
        {
        }
    }
}
