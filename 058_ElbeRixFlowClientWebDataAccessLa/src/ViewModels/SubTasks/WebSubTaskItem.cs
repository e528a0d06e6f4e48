/*
 * Base for sub-task items: a text plus a list of key/value blurbs, which the constructor starts
 * empty.
 */
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebSubTaskItem
    {
        public string Text { get; set; }

        public List<WebBlurb> Blurbs { get; set; }

        public WebSubTaskItem()
        {
            Blurbs = new List<WebBlurb>();
        }
    }
}
