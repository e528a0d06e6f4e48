/*
 * Whether a custom property is global or belongs to a user.
 */
namespace Elberix.Flow.Communication.DC.Administration
{
    public enum SharedCustomPropertyScope
    {
        Global,
        User
    }
}
