/*
 * Settings for one record view entry. A new instance is editable, and every other property starts
 * at its type default.
 */
namespace Elberix.Flow.Client.Portal2.Plugins.RecordView;

public class RecordView
{
    public string Column { get; set; }
    public string Name { get; set; }
    public string Editor { get; set; }
    public bool IsEditable { get; set; }
    public bool Multiline { get; set; }
    public int RowSpan { get; set; }
    public int Precision { get; set; }
    public string TranslationKey { get; set; }
    public string LovId { get; set; }

    public RecordView()
    {
        // An entry built without setting IsEditable stays editable.
        IsEditable = true;
    }
}
