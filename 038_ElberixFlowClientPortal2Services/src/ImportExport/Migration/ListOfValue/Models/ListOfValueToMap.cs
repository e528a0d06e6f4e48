using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue.Models
{
    /// <summary> Mapper for list of values. </summary>
    public class ListOfValueToMap
    {
        /// <summary>Initializes a new instance of the <see cref="ListOfValueToMap"/> class.</summary>
        /// <param name="lov">The list of value to map.</param>
        /// <param name="firstPortletName">The first affected portlet internal name.</param>
        private ListOfValueToMap(LovDto lov, string firstPortletName)
        {
            this.Lov = lov;
            // Goes through AddPortlet so an empty first name is dropped, the same as for later
            // portlets.
            this.AddPortlet(firstPortletName);
        }

        /// <summary>Gets the list of value to map.</summary>
        /// <value>The list of value.</value>
        public LovDto Lov { get; private set; } = new LovDto();

        /// <summary>Gets the affected portlet internal names.</summary>
        /// <value>A list of portlet internal names.</value>
        public List<string> AffectedPortletInternalNames { get; private set; } = new List<string>();

        /// <summary>Creates a new instance of <see cref="ListOfValueToMap"/>.</summary>
        /// <param name="lov">The list of value to map.</param>
        /// <param name="firstPortletName">The first affected portlet internal name.</param>
        /// <returns>An instance of <see cref="ListOfValueToMap"/> class.</returns>
        public static ListOfValueToMap New(LovDto lov, string firstPortletName)
        {
            return new ListOfValueToMap(lov, firstPortletName);
        }

        /// <summary>Adds a portlet to the affected portlets.</summary>
        /// <param name="portletInternalName">The portlet internal name.</param>
        public void AddPortlet(string portletInternalName)
        {
            // Null or empty names are skipped; duplicates are not, so a portlet added twice is
            // listed twice.
            if (!string.IsNullOrEmpty(portletInternalName))
            {
                this.AffectedPortletInternalNames.Add(portletInternalName);
            }
        }
    }
}
