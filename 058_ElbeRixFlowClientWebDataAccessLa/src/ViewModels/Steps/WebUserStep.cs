/*
 * Active step the user works through: a list of WebBaseRow rows, a list of exits and a Guid
 * identifier. The constructor starts Rows and Exits as empty lists and sets StepType to
 * "userStep".
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public class WebUserStep: WebActiveStep, IWebStep
    {
        public string StepType { get; set; }
        public List<WebBaseRow> Rows { get; set; }
        public List<WebUserStepExit> Exits { get; set; }
        public Guid Identifier { get; set; }

        public WebUserStep() : base()
        {
            this.Rows = new List<WebBaseRow>();
            this.Exits = new List<WebUserStepExit>();
            this.StepType = "userStep";
        }
    }
}
