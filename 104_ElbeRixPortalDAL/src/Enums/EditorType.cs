/*
 * Lists the editor kinds a value can use, each tagged with a System.ComponentModel.Description
 * label; members take default integer values in declaration order, from 0 for Text to 9 for
 * LinkDisplay.
 */
namespace ElbeRix.Portal.DAL.Enums
{
    /// <summary>
    /// No member has an explicit value, so inserting or reordering members changes the number of
    /// every later member.
    /// </summary>
    public enum EditorType
    {
        [System.ComponentModel.Description("Text")]
        Text,

        [System.ComponentModel.Description("Numeric")]
        Numeric,

        [System.ComponentModel.Description("Decimal")]
        Decimal,

        [System.ComponentModel.Description("Checkbox")]
        Checkbox,

        [System.ComponentModel.Description("Date")]
        Date,

        [System.ComponentModel.Description("Time")]
        Time,

        [System.ComponentModel.Description("Date Time")]
        DateTime,

        [System.ComponentModel.Description("Table Property Lov")]
        TablePropertyLov,

        [System.ComponentModel.Description("Lov")]
        Lov,

        [System.ComponentModel.Description("LinkDisplay")]
        LinkDisplay,
    }
}
