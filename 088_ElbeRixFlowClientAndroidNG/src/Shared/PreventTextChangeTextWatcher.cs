/*
 * Text watcher that pins an edit field to a fixed string: after any edit that leaves different
 * text, the whole content is replaced with the stored text. SetText updates the stored text before
 * writing the view, so that write already matches and is left alone.
 */
using Android.Text;
using Android.Widget;
using Google.Android.Material.TextField;
using System;
using Java.Lang;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class PreventTextChangeTextWatcher : Java.Lang.Object,
        ITextWatcher
    {
        private string _text;
        private readonly Func<TextInputEditText> _getView; 
        public PreventTextChangeTextWatcher(string text, Func<TextInputEditText> getView)
        {
            _text = text;
            _getView = getView;
        }

        public void AfterTextChanged(IEditable? s)
        {
            // The replacement fires AfterTextChanged again, and that second call finds the text
            // equal to _text and stops.
            if (!s.ToString().Equals(_text)) s.Replace(0, s.Length(), _text);
        }

        public void BeforeTextChanged(ICharSequence? s, int start, int count, int after)
        {
        }

        public void OnTextChanged(ICharSequence? s, int start, int before, int count)
        {
        }

        public void SetText(string text)
        {
            _text = text;
            _getView().Text = text;
        }
    }
}
