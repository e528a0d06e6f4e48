/*
 * Pill view model carrying only a text string.
 */
using System;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebPill
    {
        public String Text { get; set; }
    }
}
