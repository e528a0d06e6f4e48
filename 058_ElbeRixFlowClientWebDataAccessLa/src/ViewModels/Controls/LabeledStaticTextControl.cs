/*
 * Read-only text view model with a label, a value and a large-font flag.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class LabeledStaticTextControl : WebBaseControl
    {
        public String Value { get; set; }
        public String Label { get; set; }
        public bool UseLargeFont { get; set; }
    }
}
