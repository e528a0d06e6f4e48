/*
 * Input filter that never changes the text but reports newly typed characters to an
 * IKeyboardListener, one at a time. Depending on HandleDirectly, characters are sent at once or
 * queued until HandleNext drains the queue in arrival order. While input is ignored, characters
 * are dropped, not queued.
 */
using Android.Text;
using ElbeRix.Flow.Client.Presenter.Shared;
using Java.Lang;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class ScannerInputListener : Java.Lang.Object,
        IInputFilter
    {
        private readonly Queue<ICharSequence> _inputQueue = new();

        private readonly IKeyboardListener _keyListener;

        private bool _directHandle;
        private bool _ignoreInput;

        public ScannerInputListener(IKeyboardListener keyListener)
        {
            _keyListener = keyListener;
        }

        public void HandleDirectly(bool directHandle)
        {
            _directHandle = directHandle;
        }

        public void HandleNext()
        {
            while (_inputQueue.TryDequeue(out var result))
            {
                HandleSequence(result);
            }
        }

        public ICharSequence FilterFormatted(ICharSequence? source, int start, int end, ISpanned? dest, int dstart,
            int dend)
        {
            // When the replaced range is longer than the new text, as on a deletion, nothing is
            // reported.
            if (dend - dstart > end - start)
            {
                return source;
            }

            // Takes the part of the source past the replaced length: replacing "ab" (0 to 2) with
            // source "abc" (0 to 3) yields "c".
            var sub = source.SubSequenceFormatted(dend - dstart, end - start);
            if (!_ignoreInput)
            {
                if (_directHandle)
                {
                    HandleSequence(sub);
                }
                else
                {
                    _inputQueue.Enqueue(sub);
                }
            }

            return source;
        }

        private void HandleSequence(ICharSequence sequence)
        {
            foreach (var chr in sequence)
            {
                _keyListener?.OnKeyEvent(chr);
            }
        }

        public void SetIgnoreInput(bool ignoreInput)
        {
            _ignoreInput = ignoreInput;
        }
    }
}
