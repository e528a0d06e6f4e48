/*
 * Connects a time picker to a TimePickerItem so the picker can read its value, prompt and empty
 * rule. It can also write a new value, and the change callback runs after each accepted write.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TimePicker;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class TimePickerBridge : ITimePickerQuerist, ITimePickerMutator
    {
        private readonly TimePickerItem _item;
        private readonly Action _valueChangedAction;

        public TimePickerBridge(TimePickerItem item, Action valueChangedAction) {
            _item = item;
            _valueChangedAction = valueChangedAction;
        }

        public string Value() {
            return _item.Value;
        }

        public string Prompt() {
            return _item.Prompt;
        }

        public bool AllowEmpty() {
            return _item.AllowEmpty;
        }

        public void SetValue(string value) {
            // When empty values are not allowed, a null or empty value is dropped silently: the
            // item keeps its old value and the callback does not run. For example, with AllowEmpty
            // false, SetValue("") changes nothing.
            if (!AllowEmpty() && string.IsNullOrEmpty(value)) {
                return;
            }
            _item.Value = value;
            _valueChangedAction();
        }
    }
}
