/*
 * Control that holds sub-task controls of any concrete kind in one list, which starts empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class SubTaskListControl : WebBaseControl
    {
        public List<SubTaskControl> SubTaskControls { get; set; }

        public SubTaskListControl()
        {
            this.SubTaskControls = new List<SubTaskControl>();
        }
    }
}
