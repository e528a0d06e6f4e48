/*
 * Pins an editable text to a stored value: after any edit, if the content differs, the whole text
 * is replaced with that value. The replacement raises the watcher again, but the text then matches
 * and the loop stops. SetText updates the stored value before touching the view, so its own change
 * is not reverted.
 */
using System;
using Android.Text;
using Android.Widget;
using Google.Android.Material.TextField;
using Java.Lang;

namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
     public class PreventTextChangeTextWatcher : Java.Lang.Object, ITextWatcher, INoCopySpan
    {
        string _text;
        readonly Func<TextInputEditText> _getView;

        public PreventTextChangeTextWatcher(string text, Func<TextInputEditText> getView)
        {
            _text = text;
            _getView = getView;
        }

        public void AfterTextChanged(IEditable s)
        {
            if (s.ToString() != _text)
                s.Replace(0, s.Length(), _text);
        }

        public void BeforeTextChanged(ICharSequence s, int start, int count, int after) { }

        public void OnTextChanged(ICharSequence s, int start, int before, int count) { }

        public void SetText(string text)
        {
            _text = text;
            _getView().Text = text;
        }
    }
}
