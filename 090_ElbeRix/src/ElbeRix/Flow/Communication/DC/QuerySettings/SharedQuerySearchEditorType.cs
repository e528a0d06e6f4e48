namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    /// <summary>
    /// The possible types of query settings search editor.
    /// </summary>
    public enum SharedQuerySearchEditorType
    {
        /// <summary>
        /// Numeric values come from order, so append new editor types at the end.
        /// </summary>
        Boolean,
        DateTime,
        Number,
        String,
    }
}
