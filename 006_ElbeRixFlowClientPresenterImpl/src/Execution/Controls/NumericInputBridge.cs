/*
 * Exposes a numeric input item to the presenter. It turns the nullable decimal into text for
 * display and writes values back before calling the value-changed callback.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.NumericInput;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;

public class NumericInputBridge : INumericInputQuerist, INumericInputMutator
{
  private readonly NumericInputItem _item;
  private readonly Action _valueChangedAction;

  public NumericInputBridge(NumericInputItem item, Action valueChangedAction)
  {
    _item = item;
    _valueChangedAction = valueChangedAction;
  }

  public bool AllowEmpty() => _item.AllowEmpty;

  public bool IsOutputAcceptable() => _item.IsOutputAcceptable;

  public string Prompt() => _item.Prompt;

  /// <summary>
  /// A null value shows as an empty string. Otherwise decimal.ToString follows the current culture,
  /// so 1.5 may read as 1,5.
  /// </summary>
  public string Value() => _item.Value == null ? string.Empty : _item.Value.Value.ToString();

  /// <summary>
  /// Passing null clears the value.
  /// </summary>
  public void SetValue(decimal? value)
  {
    _item.Value = value;

    _valueChangedAction();
  }
}
