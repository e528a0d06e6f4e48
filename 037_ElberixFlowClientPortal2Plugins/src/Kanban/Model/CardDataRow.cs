/*
 * Describes one line of a Kanban card: a label and a text, each with a variables flag and its own
 * translation key.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Kanban.Model
{
    public class CardDataRow
    {
        public int OrderId { get; set; }
        public string Label { get; set; }
        public bool LabelHasVariables { get; set; }
        public string Text { get; set; }
        public bool TextHasVariables { get; set; }

        // Translation
        public string TranslationLabelKey { get; set; }
        /// <summary>
        /// Both keys stay null after construction, so the translation methods derive them from
        /// Label and Text.
        /// </summary>
        public string TranslationTextKey { get; set; }

        public CardDataRow()
        {
            Label = "";
            LabelHasVariables = false;
            Text = "";
            TextHasVariables = false;
        }
    }
}
