/*
 * Kind of value a custom property holds: plain text or a table.
 */
namespace Elberix.Flow.Communication.DC.Administration
{
    public enum SharedCustomPropertyType
    {
        Text,
        Table
    }
}
