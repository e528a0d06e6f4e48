using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ElbeRix.Controls.TextBoxControls
{
    public class CueTextBox : TextBox
    {
        private string _cue;

        public CueTextBox()
        {
            TextChanged += (a, c) =>
            {
                // Italic while empty, so the cue banner shows in italic; a new Font is built on
                // each change.
                Font = string.IsNullOrEmpty(Text) ? new Font(Font, FontStyle.Italic) : new Font(Font, Font.Style & ~FontStyle.Italic);
            };
        }

        public string Cue
        {
            get
            {
                return _cue;
            }
            set
            {
                _cue = value;
                UpdateCue();
            }
        }

        private void UpdateCue()
        {
            // The cue needs a native handle; a value set earlier is stored and applied in
            // OnHandleCreated. Only Windows' edit control draws a cue banner (Mono has no user32).
            if (IsHandleCreated && _cue != null && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // wParam 1 keeps the cue visible while the box has focus.
                NativeMethods.SendMessageW(Handle, NativeMethods.EM_SETCUEBANNER, new IntPtr(1), _cue);
            }
        }

        /// <summary>Raises the <see cref="E:System.Windows.Forms.Control.HandleCreated" /> event.</summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateCue();
            Font = string.IsNullOrEmpty(Text) ? new Font(Font, FontStyle.Italic) : new Font(Font, Font.Style & ~FontStyle.Italic);
        }

        private static class NativeMethods
        {
            private const uint ECM_FIRST = 5376U;
            /// <summary>
            /// ECM_FIRST + 1, that is 5376 + 1.
            /// </summary>
            internal const uint EM_SETCUEBANNER = 5377U;

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr SendMessageW(IntPtr hWnd, uint Msg, IntPtr wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);
        }
    }
}
