/*
 * Hosts one editor, picked by the bound type, that fills the whole control, and forwards SetValue
 * and SetFocus to it. Bind must come before either call, or they throw MemberAccessException.
 * Calling Bind again replaces the hosted editor with a new one for the new type, using the same
 * callback path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes;
using ElbeRix.Controls.TypeControls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls
{
  public partial class TypeControl : UserControl, ITypeControl
  {
    private ITypeControl CurrentControl { get; set; }

    public Control Instance => this;

    public TypeControl()
    {
      InitializeComponent();
    }

    public void Bind(Type controlType, Dictionary<object, string> enumValues, TypeControlValueChanged changed)
    {
      CurrentControl = CreateTypeControl(controlType, enumValues, changed);

      // Only the bool editor gets a single-line border around it.
      BorderStyle = CurrentControl is BoolControl ? BorderStyle.FixedSingle : BorderStyle.None;

      // Removing earlier children keeps exactly one editor hosted after a rebind.
      Controls.Clear();
      Controls.Add(CurrentControl.Instance);
      CurrentControl.Instance.Dock = DockStyle.Fill;
    }

    public void SetValue(object currentValue, bool silent = false)
    {
      if (CurrentControl == null) throw new MemberAccessException("Control must be Bind");
      CurrentControl.SetValue(currentValue, silent);
    }

    public void SetFocus()
    {
      if (CurrentControl == null) throw new MemberAccessException("Control must be Bind");
      CurrentControl.SetFocus();
    }

    /// <summary>
    /// Checks run in order and the first match wins. For example, typeof(int) passes every earlier
    /// test and gets a NumericControl. Any type not matched, such as string, falls through to a
    /// StringControl.
    /// </summary>
    private static ITypeControl CreateTypeControl(Type controlType, Dictionary<object, string> enumValues, TypeControlValueChanged changed)
    {
      if (controlType == typeof(byte[])) return new BinaryByteArrayControl(changed);
      if (controlType == typeof(System.IO.FileInfo)) return new BinaryFileInfoControl(changed);
      if (controlType == typeof(DateTime)) return new DateTimeControl(changed);
      if (controlType == typeof(DateTimeOffset)) return new DateTimeOffsetControl(changed);
      if (controlType == typeof(bool)) return new BoolControl(changed);
      // Both typeof(Enum) itself and any concrete enum type get an EnumControl fed with the
      // value-to-name dictionary.
      if (controlType == typeof(Enum) || controlType.IsEnum) return new EnumControl(enumValues, changed);
      // For Guid this only pauses an attached debugger; it then still falls through and gets a
      // StringControl.
      if (controlType == typeof(Guid) && Debugger.IsAttached) Debugger.Break();
      if (controlType == typeof(double) ||
          controlType == typeof(int) ||
          controlType == typeof(short) ||
          controlType == typeof(byte) ||
          controlType == typeof(float) ||
          controlType == typeof(long) ||
          controlType == typeof(decimal) ||
          controlType == typeof(ushort) ||
          controlType == typeof(uint) ||
          controlType == typeof(ulong)
        ) return new NumericControl(changed, controlType);

      // Hands on only the dictionary's display names, or null when no dictionary was given.
      return new StringControl(changed, enumValues?.Values);
    }
  }
}
