/*
 * The set of primitive value kinds, with Unknown first.
 */
namespace ElbeRix.Flow.Engine.Model.Variables
{
    public enum SimpleType
    {
        Unknown,
        Text,
        Number,
        Boolean,
        Datetime,
        Binary,
    }
}
