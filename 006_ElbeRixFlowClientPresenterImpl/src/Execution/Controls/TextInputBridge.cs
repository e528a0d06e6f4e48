/*
 * Connects a text field to a TextInputItem, reading its settings and value straight from the item
 * and writing edits back to it. SetText stores the text, sets the dirty flag and then calls the
 * change callback, in that order. As a result, the callback already sees the updated item and
 * IsDirty returning true.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.TextInput;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class TextInputBridge : ITextInputQuerist, ITextInputMutator
    {
        private readonly TextInputItem _item;
        private readonly Action _valueChangedAction;
        /// <summary>
        /// Starts false and only ever becomes true; nothing here resets it after the first SetText.
        /// </summary>
        private bool _isDirty;

        public TextInputBridge(TextInputItem item, Action valueChangedAction) {
            _item = item;
            _valueChangedAction = valueChangedAction;
        }

        public string Text() {
            return _item.Value;
        }

        public bool AllowEmpty()
        {
            return _item.AllowEmpty;
        }

        public bool IsOutputAcceptable() {
            return _item.IsOutputAcceptable;
        }

        public bool EnableSuggestions() {
            return _item.EnableSuggestions;
        }

        public bool ForceEmailInput() {
            return _item.ForceEmailInput;
        }

        public bool ForceNumericInput() {
            return _item.ForceNumericInput;
        }

        public bool ForceUppercase() {
            return _item.ForceUppercase;
        }

        public bool ForceUrlInput() {
            return _item.ForceUrlInput;
        }

        public bool IsMultiline() {
            // Multiline is read from the item's template rather than from the item itself.
            return _item.Template.Multiline;
        }

        public bool PasswordMask() {
            return _item.PasswordMask;
        }

        public string Prompt() {
            return _item.Prompt;
        }

        public bool IsDirty() {
            return _isDirty;
        }

        public bool IsGridTextInput() {
            // This bridge never reports itself as a grid text input.
            return false;
        }

        public void SetText(string text) {
            // Stores the text as given, with no check against AllowEmpty or the forced input
            // modes.
            _item.Value = text;
            _isDirty = true;
            _valueChangedAction();
        }
    }
}
