/*
 * Declares a result type with no members, so an instance carries no data beyond its type.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedPongResult
    {
    }
}
