/*
 * View model for a two-option control, holding each option's value and text, a RefuseOptionOne
 * flag, and separate IsOptionOne and IsOptionTwo flags.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class BinaryOptionControl : WebBaseControl
    {
        public String OptionOneValue { get; set; }
        public String OptionTwoValue { get; set; }
        public bool RefuseOptionOne { get; set; }
        public String OptionOneText { get; set; }
        public String OptionTwoText { get; set; }
        public bool IsOptionOne { get; set; }
        public bool IsOptionTwo { get; set; }
    }
}
