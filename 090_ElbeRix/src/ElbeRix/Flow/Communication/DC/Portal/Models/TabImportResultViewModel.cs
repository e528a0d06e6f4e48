/*
 * Result of a tab import, holding the Guid codes of new tabs in a list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class TabImportResultViewModel
    {
        public List<Guid> NewTabCodes { get; set; }

        public TabImportResultViewModel()
        {
            NewTabCodes = new List<Guid>();
        }
    }
}
