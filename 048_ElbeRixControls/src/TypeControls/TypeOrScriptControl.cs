/*
 * TypeOrScriptInfo carries what the editor needs: target type, enum strings, current value and
 * variable space. TypeValueForScriptControl shows two editors side by side. One is a disabled
 * ScriptControl showing the script form of the current value, with no callback, so it never
 * reports. The other is a TypeControl bound to the target type, whose changes UpdateValue writes
 * back into CurrentValue through SetObjectValueForScript.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Controls.TypeControls
{
    public class TypeOrScriptInfo
    {
        public TypeOrScriptInfo()
        {
            // Both start non-null, so Bind can read them without setting them first; ControlType
            // and VariableSpace start as null.
            EnumValues = new List<string>();
            CurrentValue = new TypeOrScriptValue();
        }

        /// <summary>
        /// Type For TypeofControl
        /// </summary>
        public Type ControlType { get; set; }
        /// <summary>
        /// EnumValues for TypeOfControl
        /// </summary>
        public List<string> EnumValues { get; set; }
        /// <summary>
        /// Current value of TypeorScriptValue
        /// </summary>
        public TypeOrScriptValue CurrentValue { get; set; }
        /// <summary>
        /// Variablespacefor the script control
        /// </summary>
        public IVariableSpace VariableSpace { get; set; }
    }
    public partial class TypeValueForScriptControl : UserControl
    {

        private TypeOrScriptInfo typeOrScriptInfo;

        public TypeValueForScriptControl()
        {
            InitializeComponent();
            // The script editor is view-only here.
            scriptControl.Enabled = false;
        }

        public void Bind(TypeOrScriptInfo typeOrScript)
        {
            typeOrScriptInfo = typeOrScript;
            scriptControl.Bind(typeOrScriptInfo.VariableSpace, null);
            scriptControl.SetValue(typeOrScriptInfo.CurrentValue.GetScriptValue(), false);
            // Each enum string becomes both key and display text; duplicate strings make
            // ToDictionary throw ArgumentException.
            var enumValues = typeOrScriptInfo.EnumValues
                ?.ToDictionary(kv => (object)kv, kv => kv);
            if (enumValues == null)
            {
                // Without enum strings, the only choice offered is the current script value, used
                // as both key and text.
                enumValues = new Dictionary<object, string> { { typeOrScriptInfo.CurrentValue.GetScriptValue(), typeOrScriptInfo.CurrentValue.GetScriptValue() } };
            }
            typeControl.Bind(typeOrScriptInfo.ControlType, enumValues, UpdateValue);
            // This call is not silent, so an editor whose change handler fires on a programmatic
            // set can pass the value straight back through UpdateValue.
            typeControl.SetValue(typeOrScriptInfo.CurrentValue.GetObjectValue());
        }


        private void UpdateValue(object value, bool isScriptValue)
        {
            typeOrScriptInfo.CurrentValue.SetObjectValueForScript(value);
        }
    }
}
