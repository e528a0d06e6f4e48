/*
 * Maps a date picker item to the presenter, using default(DateTime) on the item to mean "no date".
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.DatePicker;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class DatePickerBridge : IDatePickerQuerist, IDatePickerMutator
    {
        private readonly DatePickerItem _item;
        private readonly Action _valueChangedAction;

        public DatePickerBridge(DatePickerItem item, Action valueChangedAction)
        {
            _item = item;
            _valueChangedAction = valueChangedAction;
        }

        public string Prompt()
        {
            return _item.Prompt;
        }

        /// <summary>
        /// Because default(DateTime) is the empty marker, a stored 0001-01-01 00:00 reads as no
        /// value.
        /// </summary>
        public IMaybe<DateTime> Value()
        {
            if (_item.Value != default(DateTime))
            {
                return _item.Value.ToSome();
            }

            return Actually.No<DateTime>();
        }

        public bool AllowEmpty()
        {
            return _item.AllowEmpty;
        }

        /// <summary>
        /// A None value is dropped silently, without the callback, when empty is not allowed.
        /// Otherwise None is stored as default(DateTime) and the callback fires.
        /// </summary>
        public void SetValue(IMaybe<DateTime> value)
        {
            if (!AllowEmpty() && value.IsNone())
                return;
            _item.Value = value.Otherwise(default(DateTime));
            _valueChangedAction();
        }
    }
}
