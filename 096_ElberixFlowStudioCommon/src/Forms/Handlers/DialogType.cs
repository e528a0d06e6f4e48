namespace Elberix.Flow.Studio.Common.Forms.Handlers
{
    /// <summary>
    /// The dialogs DialogHandler tells apart; None means no dialog is waited for.
    /// </summary>
    public enum DialogType
    {
        None,
    }
}
