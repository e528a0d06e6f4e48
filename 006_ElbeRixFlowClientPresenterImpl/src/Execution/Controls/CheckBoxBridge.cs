/*
 * Maps a check-box item's value and prompt to the presenter, and notifies the value-changed
 * callback after each set.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class CheckBoxBridge : ICheckBoxQuerist, ICheckBoxMutator
    {
        private readonly CheckBoxItem _item;
        private readonly Action _valueChangedAction;

        public CheckBoxBridge(CheckBoxItem item, Action valueChangedAction)
        {
            _item = item;
            _valueChangedAction = valueChangedAction;
        }

        public bool IsChecked()
        {
            return _item.Value;
        }

        public string Prompt()
        {
            return _item.Prompt;
        }

        /// <summary>
        /// The callback runs even when the new state equals the old one.
        /// </summary>
        public void SetChecked(bool isChecked)
        {
            _item.Value = isChecked;
            _valueChangedAction();
        }
    }
}
