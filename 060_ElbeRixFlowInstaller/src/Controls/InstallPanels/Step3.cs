/*
 * Third installer panel: it collects the external URL, server name, help e-mail, admin credentials
 * and three feature checkboxes, then writes them into an InstallConfig. The constructor wires the
 * install and back buttons to NextButtonClick and BackButtonClick and the help link to the
 * caller's handler. ValidateStep gates the input with message boxes. BuildConfig copies the values
 * out. SetVisibility and SetDefaultUrl are public hooks that enable options by server version and
 * prefill the URL from a chosen site.
 */
using DevAge.Drawing;
using DevAge.Windows.Forms;

using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Properties;
using ElbeRix.Flow.Installer.Services.VersionService;
using System;
using System.Windows.Forms;


namespace ElbeRix.Flow.Installer.Controls.InstallPanels
{
	public partial class Step3 : StepControl
	{
		/// <summary>
		/// The server name is prefilled with the local machine name; SetDefaultUrl may later fill
		/// the URL box.
		/// </summary>
		public Step3(EventHandler helpClicked)
		{
			InitializeComponent();
			installButton.Click += NextButtonClick;
			backButton.Click += BackButtonClick;
		    linkLabel1.Click += helpClicked;
			serverNameBox.Text = Environment.MachineName;
		}



		/// <summary>
		/// Checks run in order and stop at the first failure, showing one message box. A username
		/// of only spaces passes IsNullOrEmpty, and the password comparison is case-sensitive, so
		/// "Abc" and "abc" fail.
		/// </summary>
		protected override bool ValidateStep()
		{
			if (string.IsNullOrEmpty(adminUsernameBox.Text)) {
				MessageBox.Show(this, "Admin username not set", "Validation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}

			if (string.IsNullOrEmpty(adminPasswordBox.Text) ||  !adminPasswordBox.Text.Equals(adminPasswordConfirmBox.Text)) {
				MessageBox.Show(this, "Admin password not set or does not match", "Validation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}

            // The exception list is only checked while blocking is ticked, so hidden leftover text
            // never blocks the step.
            if (cbBlockFlowStudioRequests.Checked && !IsInputDataValid())
            {
                MessageBox.Show(this, "Invalid Exception List, please check your input data.", "Invalid Exception List", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

			return true;
		}
        private bool IsInputDataValid()
        {
            string ips = tbBlockFlowStudioRequestsExcept.Text;

            // An empty list is valid, meaning block everything outside the local network with no
            // exceptions.
            if (string.IsNullOrEmpty(ips)) 
                return true;

            return IPValiator.GetInstance().Validate(ips);
        }

		/// <summary>
		/// Mutates and returns the same instance, copying every field unconditionally. Exception
		/// text is written even when blocking is unticked, and a ticked but disabled checkbox still
		/// writes true.
		/// </summary>
		public override InstallConfig BuildConfig(InstallConfig config)
		{
			config.ServerBaseUrl = serverBaseUrlBox.Text;
			config.ServerName = serverNameBox.Text;
			config.HelpEmail = helpEmailBox.Text;
			config.AdminUsername = adminUsernameBox.Text;
			config.AdminPassword = adminPasswordBox.Text;
			config.UseDeviceManagement = cbUseDeviceManagement.Checked;
			config.ForceLogin = cbForceLogin.Checked;
			config.BlockFlowStudioRequests = cbBlockFlowStudioRequests.Checked;
		    config.BlockFlowStudioRequestsExcept = tbBlockFlowStudioRequestsExcept.Text;
			return config;
		}

		public void SetVisibility(Version version)
		{
			// A null version enables device management, as does any version from 6.3 upwards,
			// including 7.0.
			cbUseDeviceManagement.Enabled = (version == null || version >= new Version(6, 3));
            // These set Enabled only; Checked is left as it was, and BuildConfig reads Checked
            // regardless.
            cbBlockFlowStudioRequests.Enabled = VersionService.GetInstance().Available(version, VersionService.Feature.ApiHardening);
			cbForceLogin.Enabled = VersionService.GetInstance().Available(version, VersionService.Feature.ForceLogin);
		}

		public void SetDefaultUrl(ISite selectedSite)
		{
			if (selectedSite == null)
				return;

			var protocolAndPort = selectedSite.ProtocolAndPort();
			var url = new System.Text.StringBuilder();
			url.Append(protocolAndPort.Item1);
			url.Append("://");
			url.Append(Environment.MachineName);
			if (!string.IsNullOrEmpty(protocolAndPort.Item2))
			{
				url.Append(":" + protocolAndPort.Item2);
			}
			url.Append("/");

			serverBaseUrlBox.Text = url.ToString();
		}

        /// <summary>
        /// Both controls start hidden in the designer. Unticking hides them without clearing the
        /// text.
        /// </summary>
        private void cbBlockFlowStudioRequests_CheckedChanged(object sender, EventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb == null) return;

            if(cb.Checked)
            {
                lbBlockFlowStudioRequests.Visible = true;
                tbBlockFlowStudioRequestsExcept.Visible = true;
            }
            else
            {
                lbBlockFlowStudioRequests.Visible = false;
                tbBlockFlowStudioRequestsExcept.Visible = false;
            }
        }
    }
}
