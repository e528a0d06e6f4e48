/*
 * Shows one fixed value, built by EmptyOrDefaultValue from the bound type and enum values, as
 * read-only text in a disabled text box. When focus is requested, that value object is reported
 * through the change callback. Bind must run first; before it, SetFocus reports nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Connector.Util;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls
{
  public partial class EmptyOrDefaultControl : UserControl, ITypeControl
  {
    private TypeControlValueChanged changeAction;
    private EmptyOrDefaultValue EmptyOrDefault { get; set; }
    public EmptyOrDefaultControl()
    {
      InitializeComponent();
    }

    public void Bind(Type controlType, List<string> enumValues, TypeControlValueChanged changed)
    {
      changeAction = changed;
      EmptyOrDefault = new EmptyOrDefaultValue(controlType, enumValues);

      textBox1.Text = GetDisplayName(EmptyOrDefault.Value);
    }

    /// <summary>
    /// A null value gives null text, an empty string shows as "EMPTY", and a DateTime shows only
    /// its short date in the current culture; anything else uses ToString.
    /// </summary>
    public static string GetDisplayName(object obj)
    {
      if (obj == null) return null;
      if (obj is string && (string)obj == string.Empty) return "EMPTY";
      if (obj is DateTime) return ((DateTime)obj).ToShortDateString();
      return obj.ToString();
    }

    public void SetValue(object currentValue, bool silent) { }

    public void SetFocus()
    {
      // Passes the EmptyOrDefaultValue wrapper itself, not its Value, to the callback.
      changeAction?.Invoke(EmptyOrDefault, false);
    }

    public Control Instance => this;
  }
}
