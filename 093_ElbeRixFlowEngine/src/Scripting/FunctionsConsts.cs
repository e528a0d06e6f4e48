/*
 * Names of the SUM and JOIN functions as upper-case string constants.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    public static class FunctionsConsts
    {
        public const string SUM_FUNCTION = "SUM";
        public const string JOIN_FUNCTION = "JOIN";
    }
}
