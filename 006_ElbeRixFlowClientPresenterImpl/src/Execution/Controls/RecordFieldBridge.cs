/*
 * Read-only view of a record field item: Prompt comes from its label and BigText from its
 * large-font flag.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.RecordField;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;

public class RecordFieldBridge : IRecordFieldQuerist
{
  private readonly RecordFieldItem _item;

  public RecordFieldBridge(RecordFieldItem item)
  {
    _item = item;
  }
  
  public string Text() => _item.Text;

  public bool BigText() => _item.UseLargeFont;

  public string Prompt() => _item.Label;
}
