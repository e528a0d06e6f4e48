/*
 * Access levels; Work is the zero value, so an unset field reads as Work.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedAccessLevel
    {
        Work,
        AdministerWorkflows,
        AdministerBasicData
    }
}
