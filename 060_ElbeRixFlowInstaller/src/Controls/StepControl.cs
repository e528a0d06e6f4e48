using System;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine.Containers;

namespace ElbeRix.Flow.Installer.Controls
{
    /// <summary>
    /// A step of the install wizard: it checks its input before moving on and adds it to the install
    /// configuration. Its buttons call NextButtonClick and BackButtonClick.
    /// </summary>
    public class StepControl : UserControl
    {
        /// <summary> Raised by the next (or install) button once the step's input is valid. </summary>
        public event EventHandler Next;
        public event EventHandler Back;

        protected virtual bool ValidateStep() => true;

        public virtual InstallConfig BuildConfig(InstallConfig config) => config;

        protected void NextButtonClick(object sender, EventArgs e)
        {
            if (ValidateStep()) Next?.Invoke(this, EventArgs.Empty);
        }

        protected void BackButtonClick(object sender, EventArgs e) => Back?.Invoke(this, EventArgs.Empty);
    }
}
