using System;
using AndroidX.Activity;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    /// <summary>
    /// The device's back button, handed to the screen's own action.
    /// </summary>
    public class BackPressEventHandler : OnBackPressedCallback
    {
        private readonly Action _onBackPressed;

        public BackPressEventHandler(Action onBackPressed) : base(true)
        {
            _onBackPressed = onBackPressed;
        }

        public override void HandleOnBackPressed() => _onBackPressed();
    }
}
