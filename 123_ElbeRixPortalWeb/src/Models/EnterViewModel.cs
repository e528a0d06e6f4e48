/*
 * Describes the portal environment at entry. Exists and IsUpToDate start true and stay true unless
 * mapping or other code sets them false.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models
{
    public class EnterViewModel
    {
        public EnterViewModel()
        {
            Exists = true;
            IsUpToDate = true;
        }

        public string Environment { get; set; }
        public string Version { get; set; }
        public List<string> LanguageCodes { get; set; }
        public bool Exists { get; set; }
        public bool IsUpToDate { get; set; }
    }
}
