namespace ElbeRix.Controls.GridControls.CustomColumns
{
    /// <summary>
    /// Represents a <see cref="Control">Control</see> 
    /// that wants to work with the <see cref="DataGridCustom">DataGridCustom</see> editing engine.
    /// </summary>
    public interface IDataGridCustomControl
    {
        /// <summary>
        /// Used by the <see cref="DataGridCustom">DataGridCustom</see> when the editing period starts.
        /// </summary>
        void SetValue(object value);
    }
}
