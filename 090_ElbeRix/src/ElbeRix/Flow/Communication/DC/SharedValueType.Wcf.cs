/*
 * Value kind, text or number; Text is the zero value and so the default.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedValueType
    {
        Text,
        Number
    }
}
