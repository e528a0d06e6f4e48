/*
 * Holds one card coloring entry: an order number, a color, a field, a condition and a condition
 * value, plus flags for whether the field, condition or value contains variables. The constructor
 * sets the strings to empty and the flags to false, and OrderId stays 0.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.Kanban.Model
{
    public class CardColoringRow
    {
        public int OrderId { get; set; }
        public string Color { get; set; }
        public string Condition { get; set; }
        public string ConditionValue { get; set; }
        public string Field { get; set; }
        public bool FieldHasVariable { get; set; }
        public bool ConditionHasVariable { get; set; }
        public bool ValueHasVariable { get; set; }

        public CardColoringRow()
        {
            Color = "";
            Condition = "";
            Field = "";
            ConditionValue = "";
            FieldHasVariable = false;
            ConditionHasVariable = false;
            ValueHasVariable = false;
        }
    }
}
