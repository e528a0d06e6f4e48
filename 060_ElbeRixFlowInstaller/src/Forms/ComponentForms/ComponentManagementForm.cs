/*
 * Shows a Portal 2 install control in a dialog, binds it to the instance configuration and wires
 * the Install button to its download-and-install action. Each of the three buttons calls an
 * optional action. Only the install action is assigned in the constructor, so the Back and Next
 * buttons end up hidden. Errors during setup are shown in a message box rather than thrown, so the
 * form is still created when binding fails.
 */
using ElbeRix.Flow.Installer.Controls.Portal2Controls;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Windows.Forms;

namespace ElbeRix.Flow.Installer.Forms.ComponentForms
{
    /// <summary>
    /// displays component management tools
    /// </summary>
    public partial class ComponentManagementForm : Form
    {
        /// <summary>
        /// These are readonly, so they can only be set in the constructor; a null action hides its
        /// button and makes its click do nothing.
        /// </summary>
        private readonly Action leftNavFunction;
        private readonly Action functionButtonFunction;
        private readonly Action rightNavFunction;
        private bool installButtonVisible;
        /// <summary>
        /// Visibility of the Install button
        /// </summary>
        public bool InstallButtonVisible
        {
            get => installButtonVisible;
            // Keeps the flag and the button's real visibility in step.
            set
            {
                installButtonVisible = value;
                installButton.Visible = installButtonVisible;
            }
        }

        /// <summary>
        /// binds the Portal 2 install control to the instance configuration
        /// </summary>
        public ComponentManagementForm(INcLogger logger, InstanceConfig config)
        {
            try
            {
                leftNavFunction = null;
                functionButtonFunction = null;
                rightNavFunction = null;

                InitializeComponent(logger);
                try
                {
                    portal2InstallControl.Bind(config);
                }
                catch (ArgumentNullException)
                {
                    // Bind failing with ArgumentNullException is reported as offline mode, but
                    // setup continues and the install action is still assigned.
                    MessageBox.Show("Cannot download packages in offline mode", "Package download error");
                }

                functionButtonFunction = () =>
                {
                    portal2InstallControl.DownloadAndInstall();
                };

                // This runs after the actions are assigned, because visibility is decided by which
                // ones are still null.
                if (leftNavFunction == null) { leftNavButton.Visible = false; }
                if (functionButtonFunction == null) { installButton.Visible = false; }
                if (rightNavFunction == null) { rightNavButton.Visible = false; }
            }
            catch (Exception e)
            {
                // Catches any other failure, including one thrown from InitializeComponent.
                MessageBox.Show(e.Message, "Package download error");
            }
        }

        private void LeftNavButton_Click(object sender, EventArgs e)
        {
            leftNavFunction?.Invoke();
        }

        private void InstallButton_Click(object sender, EventArgs e)
        {
            functionButtonFunction?.Invoke();
        }

        private void RightNavButton_Click(object sender, EventArgs e)
        {
            rightNavFunction?.Invoke();
        }
    }
}
