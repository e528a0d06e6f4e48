namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

/// <summary>
/// Kind of entry a completion hint offers.
/// </summary>
public enum SuggestionType
{

    /// <summary>
    ///     Function structural type.
    /// </summary>
    Function,

    /// <summary>
    ///     Module.
    /// </summary>
    Module,
    
    /// <summary>
    ///     Keyword.
    /// </summary>
    Keyword,

    /// <summary>
    ///     Field structural type.
    /// </summary>
    Field,

    /// <summary>
    ///     Type.
    /// </summary>
    Type,

    /// <summary>
    ///     Value root composite structural type.
    /// </summary>
    Value
}
