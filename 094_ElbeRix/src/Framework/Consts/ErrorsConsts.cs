/*
 * Holds the message text for a missing drag and drop combination.
 */
namespace ElbeRix.Framework.Consts
{
    public class ErrorsConsts
    {
        public const string MISSING_DRAG_AND_DROP_COMBINATION = "Missing drag and drop combination";
    }
}
