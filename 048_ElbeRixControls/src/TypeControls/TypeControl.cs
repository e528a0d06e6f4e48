/*
 * Hosts one concrete ITypeControl chosen by the target Type and fills itself with it. Bind must
 * run first: it creates the child, swaps out any previous one and docks the new one. SetValue and
 * SetFocus then forward to the child, which reports changes straight to the callback given to
 * Bind.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls.SimpleTypes;

namespace ElbeRix.Controls.TypeControls
{
    public partial class TypeControl : UserControl, ITypeControl
    {
        // ReSharper disable once MemberCanBePrivate.Global
        public Control Instance
        {
            get { return this; }
        }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        private ITypeControl CurrentControl { get; set; }

        public TypeControl()
        {
            InitializeComponent();
        }

        public void Bind(Type controlType, Dictionary<object, string> enumValues, TypeControlValueChanged changed, bool allowLeadingZero = false)
        {
            CurrentControl = CreateTypeControl(controlType, enumValues, changed, allowLeadingZero);
            // Only the boolean editor gets a border drawn by this host; other editors show none.
            BorderStyle = CurrentControl is BoolControl ? BorderStyle.FixedSingle : BorderStyle.None;
            // Rebinding removes the previous child before adding the new one, so only one editor
            // is ever hosted.
            Controls.Clear();
            Controls.Add(CurrentControl.Instance);
            CurrentControl.Instance.Dock = DockStyle.Fill;
        }      

        public void SetValue(object currentValue, bool silent = false)
        {
            if (CurrentControl == null)
            {
                // Calling before Bind throws MemberAccessException.
                throw new MemberAccessException("Control must be Bind");
            }
           
            CurrentControl.SetValue(currentValue, silent);
        }

        public void SetFocus()
        {
            if (CurrentControl == null)
            {
                throw new MemberAccessException("Control must be Bind");
            }
            CurrentControl.SetFocus();
        }

        /// <summary>
        /// Checks run in order and the first match wins. An sbyte or char matches none of the
        /// listed types and falls through to StringControl, as does a string.
        /// </summary>
        private static ITypeControl CreateTypeControl(Type controlType, Dictionary<object, string> enumValues, TypeControlValueChanged changed, bool allowLeadingZero)
        {
            if (controlType == typeof(byte[]))
            {
                return new BinaryByteArrayControl(changed);
            }
            if (controlType == typeof(System.IO.FileInfo))
            {
                return new BinaryFileInfoControl(changed);
            }
            if (controlType == typeof(DateTime))
            {
                return new DateTimeControl(changed);
            }
            if (controlType == typeof(bool))
            {
                return new BoolControl(changed);
            }
            // Any enum type, or Enum itself, gets its choices from enumValues, not from the type's
            // members.
            if (controlType == typeof(Enum) || controlType.IsEnum)
            {
                return new EnumControl(enumValues, changed);
            }
            if (controlType == typeof(Guid))
            {
                return new GuidControl(changed);
            }
            // Only these ten numeric types get NumericControl; allowLeadingZero is passed through
            // only to it.
            if (controlType == typeof(double)
                || controlType == typeof(int)
                || controlType == typeof(short)
                || controlType == typeof(byte)
                || controlType == typeof(float)
                || controlType == typeof(long)
                || controlType == typeof(decimal)
                || controlType == typeof(ushort)
                || controlType == typeof(uint)
                || controlType == typeof(ulong))
            {
                return new NumericControl(changed, controlType, allowLeadingZero);
            }
            // The cast gives both branches the same type; with no dictionary, StringControl
            // receives null instead of the display strings.
            return new StringControl(changed, enumValues != null ? enumValues.Values : (IEnumerable<string>)null);
        }
    }
}
