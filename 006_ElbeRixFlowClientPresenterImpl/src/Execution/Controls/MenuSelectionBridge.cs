/*
 * Exposes a menu-selection item to the presenter. Reads pass straight to the item, and
 * SetSelectedIndex writes the new index before calling the value-changed callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;

public class MenuSelectionBridge : IMenuSelectionQuerist, IMenuSelectionMutator
{
  private readonly MenuSelectionItem _item;
  private readonly Action _valueChangedAction;

  public MenuSelectionBridge(MenuSelectionItem item, Action valueChangedAction)
  {
    _item = item;
    _valueChangedAction = valueChangedAction;
  }

  public string Prompt() => _item.Prompt;

  /// <summary>
  /// Builds a new list on each call and keeps the rows' order.
  /// </summary>
  public IReadOnlyList<string> Values() => _item.Rows.Select(x => x.DisplayText).ToList();

  public int SelectedIndex() => _item.SelectedIndex;

  public bool HasEmptyOption() => _item.HasEmptyOption;

  public bool AllowEmptyOption() => _item.AllowEmptyOption;

  public bool IsOutputAcceptable() => _item.IsOutputAcceptable;

  public void SetSelectedIndex(int index)
  {
    _item.SelectedIndex = index;

    _valueChangedAction();
  }
}
