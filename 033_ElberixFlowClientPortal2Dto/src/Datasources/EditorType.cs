namespace Elberix.Flow.Client.Portal2.Dto.Datasources
{
    /// <summary>
    /// Type of editor
    /// </summary>
    public enum EditorType
    {
        /// <summary>
        /// Text (Free entry field)
        /// </summary>
        Text,
        /// <summary>
        /// Numeric (Free entry field)
        /// </summary>
        Numeric,
        /// <summary>
        /// Decimal (Free entry field)
        /// </summary>
        Decimal,
        /// <summary>
        /// Checkbox (On/off checkbox)
        /// </summary>
        Checkbox,
        /// <summary>
        /// Date (Calendar control)
        /// </summary>
        Date,
        /// <summary>
        /// Time
        /// </summary>
        Time,
        /// <summary>
        /// DateTime (Calendar + time control)
        /// </summary>
        DateTime,
        /// <summary>
        /// TablePropertyLov (Exactly like Lov but it stores the Guid id in additionalId)
        /// </summary>
        TablePropertyLov,
        /// <summary>
        /// Lov (Dropdown control)
        /// </summary>
        Lov,
        /// <summary>
        /// LinkDisplay (You can see the underlying link in the html deploy)
        /// </summary>
        LinkDisplay,
        /// <summary>
        /// Link 
        /// </summary>
        Link,
        /// <summary>
        /// List (Dropdown control)
        /// </summary>
        List,
        /// <summary>
        /// ListView (Dropdown control)
        /// </summary>
        ListView
    }
}
