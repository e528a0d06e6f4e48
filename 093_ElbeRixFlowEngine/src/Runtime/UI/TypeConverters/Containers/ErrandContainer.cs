/*
 * Holds an errand's text, its SubworkflowErrandBlurb sequence and an optional result
 * RecordTrinket.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Runtime.Data;

    public class ErrandContainer
    {
        public ErrandContainer(string text, IEnumerable<SubworkflowErrandBlurb> blurbs, RecordTrinket resultOrNull)
        {
            this.Text = text;
            this.Blurbs = blurbs;
            this.ResultOrNull = resultOrNull;
        }

        public string Text { get; }

        public IEnumerable<SubworkflowErrandBlurb> Blurbs { get; }

        /// <summary>
        /// As the name says, this may hold null; the constructor passes it through unchecked.
        /// </summary>
        public RecordTrinket ResultOrNull { get; }
    }
}
