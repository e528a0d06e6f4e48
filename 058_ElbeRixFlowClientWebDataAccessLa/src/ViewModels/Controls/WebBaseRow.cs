/*
 * Holds a settable list of WebBaseControl entries, which starts out null.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class WebBaseRow
    {
        public List<WebBaseControl> Controls { get; set; }
    }
}
