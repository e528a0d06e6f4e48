/*
 * Header view model carrying a single text value.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class HeaderControl : WebBaseControl
    {
        public String Value { get; set; }
    }
}
