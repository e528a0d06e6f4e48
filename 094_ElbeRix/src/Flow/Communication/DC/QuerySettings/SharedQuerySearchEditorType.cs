/*
 * Value kinds a query search editor handles: Boolean, DateTime, Number or String.
 */
namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public enum SharedQuerySearchEditorType
    {
        Boolean,
        DateTime,
        Number,
        String
    }
}
