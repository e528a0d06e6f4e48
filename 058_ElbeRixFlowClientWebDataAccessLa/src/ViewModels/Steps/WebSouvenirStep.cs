/*
 * History step with text and a list of key/value detail blurbs; StepType is get-only and always
 * returns "souvenir", and DetailBlurbs starts null.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public class WebSouvenirStep : WebHistoryStep, IWebStep
    {
        public string StepType
        {
            get
            {
                return "souvenir";
            }
        }

        public string Text { get; set; }

        public List<WebBlurb> DetailBlurbs { get; set; }
    }
}
