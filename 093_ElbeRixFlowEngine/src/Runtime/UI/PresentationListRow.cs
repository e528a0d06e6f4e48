/*
 * Extends a list row with a hyperlink string, passing every other value to the ListRow base
 * constructor.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class PresentationListRow : ListRow, ICanBePacked
    {
        internal PresentationListRow(int rowIndex, string largeText, string smallText, string style, string groupText, string hyperLink)
           : base(rowIndex, largeText, smallText, style, groupText)
        {
            HyperLink = hyperLink;
        }

        /// <summary>
        /// Only this class can set it, and only the internal constructor does.
        /// </summary>
        public string HyperLink { get; private set; }
    }
}
