/*
 * Holds a date picker's current and initial dates, prompt, allow-empty flag and parent input
 * container.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class DatePickerItemContainer
    {
        /// <summary>
        /// The constructor takes value before initialValue. DateTime is a value type, so neither
        /// date can be null even when AllowEmpty is true.
        /// </summary>
        public DatePickerItemContainer(DateTime value, DateTime initialValue, string prompt, bool allowEmpty, InputInteractionItemContainer parent)
        {
            this.Value = value;
            this.InitialValue = initialValue;
            this.Prompt = prompt;
            this.AllowEmpty = allowEmpty;
            this.Parent = parent;
        }

        public DateTime InitialValue { get; private set; }

        public DateTime Value { get; private set; }

        public string Prompt { get; private set; }

        public bool AllowEmpty { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
