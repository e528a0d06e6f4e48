/*
 * Abstract base for sub-task view models: text, type, identity and icon strings, plus a list of
 * pills that the constructor starts empty.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public abstract class SubTaskControl
    {
        public string Text { get; set; }
        public String Type { get; set; }
        public String Identity { get; set; }
        public String IconString { get; set; }

        public List<WebPill> Pills { get; set; }

        public SubTaskControl()
        {
            this.Pills = new List<WebPill>();
        }

        /// <summary>
        /// Each subclass returns a fixed string here, such as "verb" or "checkList"; this is
        /// separate from the settable Type property above.
        /// </summary>
        public abstract string SubTaskType { get; }
    }
}
