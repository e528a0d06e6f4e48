/*
 * A completed user step, identified by a Guid, with its list of controls, which starts null.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebCompletedUserStep
    {
        public Guid Identifier { get; set; }

        public List<WebBaseControl> Controls { get; set; }
    }
}
