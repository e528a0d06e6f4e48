/*
 * Watches text edits as an Android input filter and passes each newly added character to a
 * keyboard listener, with one OnKeyEvent call per character. The filter never changes the edit. It
 * only extracts the added characters, then either hands them on at once or queues them until
 * HandleNext drains the queue in arrival order. SetIgnoreInput drops new characters without
 * queuing them, and HandleDirectly switches between immediate and queued delivery.
 */
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views.InputMethods;
using AndroidX.Core.View;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared.ScannerBox;
using System;
using System.Collections.Generic;
using Java.Lang;

using Google.Android.Material.Animation;
using AndroidX.Fragment.App;
using Google.Android.Material.Button;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.AppBar;
using Google.Android.Material.Card;
using Google.Android.Material.BottomSheet;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace ElbeRix.Flow.Client.Android.MVP.Shared {
	public class ScannerInputListener : Java.Lang.Object, IInputFilter {
		private readonly IKeyboardListener _keyListener;
		/// <summary>
		/// Holds extracted chunks in arrival order while direct handling is off; characters that
		/// arrive while input is ignored never enter it.
		/// </summary>
		private readonly Queue<ICharSequence> _inputQueue = new Queue<ICharSequence>();
		private bool _directHandle = false;
		private bool _ignoreInput = false;

		public ScannerInputListener(IKeyboardListener keyListener) {
			_keyListener = keyListener;
		}

		public void HandleDirectly(bool directHandle) {
			_directHandle = directHandle;
		}

		public void HandleNext() {
			while (_inputQueue.TryDequeue(out var queued))
				HandleSequence(queued);
		}

		public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart,
			int dend) {

			// Example with start at 0: typing one character gives destLength 0 and sourceLength 1,
			// so SubSequence(0, 1) passes that character on, and replacing 3 characters with 4
			// passes on only the fourth. A deletion has a shorter source than the replaced range
			// and forwards nothing.
			var destLength = dend - dstart;
			var sourceLength = end - start;
			if (destLength > sourceLength)
				return source;

			var queued = source.SubSequenceFormatted(destLength, sourceLength);
			if (!_ignoreInput) {
				if (_directHandle)
					HandleSequence(queued);
				else
					_inputQueue.Enqueue(queued);
			}
			// Returning the source unchanged accepts the edit exactly as typed.
			return source;
		}

		private void HandleSequence(ICharSequence sequence) {
			foreach (var key in sequence)
				_keyListener?.OnKeyEvent(key);
		}

		public void SetIgnoreInput(bool ignoreInput) {
			_ignoreInput = ignoreInput;
		}
	}
}
