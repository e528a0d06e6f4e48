/*
 * Edits the force-login and API-hardening appSettings in the web.config of an IIS site. The
 * constructor opens the site's configuration and asks VersionService whether the installed version
 * supports each feature. Those two flags decide which controls are enabled, which keys Load reads
 * and which keys Save writes. Save checks the exception list first and only overwrites keys that
 * already exist, reporting a corrupted web.config for missing ones. It then saves the modified
 * configuration and closes.
 */
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Services.VersionService;
using ElbeRix.Framework.WinForms.MVP;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Installer.Forms.EditInstallationSettingsForm
{
    public partial class EditInstallationSettingsFormView : Form, IView
    {
        readonly string siteName;
        private readonly EditInstallationSettingsFormModel model;
        private readonly System.Configuration.Configuration serverConfiguration;
        private readonly bool _apiHardeningEnabled;
        private readonly bool _forceLoginEnabled;

        public EditInstallationSettingsFormView(EditInstallationSettingsFormModel model)
        {
            this.siteName = model.Config.SiteName;
            this.model = model ?? throw new ArgumentNullException("\"model\" parameter can't be null.");
            // A null path or site, or a configuration without a file, yields null and the
            // constructor throws, so the form never runs without a configuration.
            this.serverConfiguration = GetConfiguration(this.model.Config.ApplicationPath, this.siteName);
            if (this.serverConfiguration == null)
            { throw new Exception($"can't find configuration for: ApplicationPath = {this.model.Config.ApplicationPath}, SiteName = {this.siteName}"); }
            // The feature flags are computed once from the configured version and stay fixed while
            // the form is open.
            _apiHardeningEnabled = VersionService.GetInstance().Available(model.Config.Version, VersionService.Feature.ApiHardening);
            _forceLoginEnabled = VersionService.GetInstance().Available(model.Config.Version, VersionService.Feature.ForceLogin);
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when the path or site is null, or when the opened configuration is missing
        /// or has no file on disk. The server manager is disposed right after OpenWebConfiguration,
        /// while the returned Configuration stays in use.
        /// </summary>
        private System.Configuration.Configuration GetConfiguration(string path, string site)
        {
            if (path == null || site == null)
            {
                return null;
            }

            System.Configuration.Configuration config;
            using (var iis = new DotNetServerManager())
                config = iis.Site(site).OpenWebConfiguration(path);

            if (config == null || !config.HasFile)
            {
                return null;
            }

            return config;
        }

        /// <summary>
        /// Fills the controls from the configuration when the form loads.
        /// </summary>
        private void BlockFlowStudioRequestsFormView_Load(object sender, EventArgs e)
        {
            SetForm();
        }

        private void SetForm()
        {
            SetForceLogin();
            SetApiHardening();
        }

        /// <summary>
        /// If the feature is unsupported, the checkbox is disabled and left unchecked. A missing
        /// key also leaves it unchecked. bool.TryParse ignores case, so "True" checks it, while an
        /// unparsable value such as "yes" gives false.
        /// </summary>
        private void SetForceLogin()
        {
            cbForceLogin.Enabled = _forceLoginEnabled;
            if (!_forceLoginEnabled)
                return;

            if (serverConfiguration.AppSettings.Settings.AllKeys.Contains("forceLogin"))
            {
                bool isForceLoginEnabled = false;
                bool.TryParse(serverConfiguration.AppSettings.Settings["forceLogin"].Value, out isForceLoginEnabled);
                cbForceLogin.Checked = isForceLoginEnabled;
            }
        }

        /// <summary>
        /// Setting Checked to true here raises CheckedChanged, which reveals the exception-list
        /// label and text box.
        /// </summary>
        private void SetApiHardening()
        {
            cbBlockFlowStudioRequests.Enabled = _apiHardeningEnabled;
            tbBlockFlowStudioRequestsExcept.Enabled = _apiHardeningEnabled;
            if (_apiHardeningEnabled && serverConfiguration.AppSettings.Settings.AllKeys.Contains("blockStudioIfOutsideLocalNet"))
            {
                bool isBlockStudioIfOutsideLocalNetEnabled = false;
                bool.TryParse(serverConfiguration.AppSettings.Settings["blockStudioIfOutsideLocalNet"].Value, out isBlockStudioIfOutsideLocalNetEnabled);
                cbBlockFlowStudioRequests.Checked = isBlockStudioIfOutsideLocalNetEnabled;
            }
            // The exception list is loaded whatever the checkbox state, so its text survives being
            // hidden.
            if (_apiHardeningEnabled && serverConfiguration.AppSettings.Settings.AllKeys.Contains("blockStudioIfOutsideLocalNetExcept"))
            {
                tbBlockFlowStudioRequestsExcept.Text = serverConfiguration.AppSettings.Settings["blockStudioIfOutsideLocalNetExcept"].Value;
            }
        }

        private void btCancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btSaveButton_Click(object sender, EventArgs e)
        {
            // Validation runs only when the feature is available and the box is checked, and
            // before anything is written, so a rejected list leaves the configuration untouched.
            if (_apiHardeningEnabled && cbBlockFlowStudioRequests.Checked && !IsApiHardeningInputDataValid())
            {
                MessageBox.Show(
                        this, "Invalid Exception List, please check your input data.", "Invalid Exception List", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (_forceLoginEnabled)
            {
                SaveForceLogin();
            }
            if (_apiHardeningEnabled)
            {
                SaveApiHardening();
            }
            // Modified mode writes only the changed settings. This runs even after a helper has
            // reported missing keys; that feature's values are simply not written.
            serverConfiguration.Save(ConfigurationSaveMode.Modified);
            Close();
        }

        private void SaveForceLogin()
        {
            if (serverConfiguration.AppSettings.Settings.AllKeys.Contains("forceLogin"))
            {
                // Writes "true" or "false" in lowercase, which the case-insensitive bool.TryParse
                // in SetForceLogin reads back.
                serverConfiguration.AppSettings.Settings["forceLogin"].Value = cbForceLogin.Checked.ToString().ToLower();
            }
            else
            {
                // The missing key is not added; the user is only told the file is corrupted.
                Invoke(new Action(() =>
                {
                    System.Windows
                              .Forms
                              .MessageBox
                              .Show(
                                    this, "Corrupted web.config file.", "Web Configuration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }

        private void SaveApiHardening()
        {
            // Both keys must exist; if either is missing, neither is written.
            if (serverConfiguration.AppSettings.Settings.AllKeys.Contains("blockStudioIfOutsideLocalNet")
                && serverConfiguration.AppSettings.Settings.AllKeys.Contains("blockStudioIfOutsideLocalNetExcept"))
            {
                serverConfiguration.AppSettings.Settings["blockStudioIfOutsideLocalNet"].Value = cbBlockFlowStudioRequests.Checked.ToString().ToLower();
                serverConfiguration.AppSettings.Settings[
                    "blockStudioIfOutsideLocalNetExcept"
                ].Value = tbBlockFlowStudioRequestsExcept.Text;
            }
            else
            {
                Invoke(new Action(() =>
                {
                    MessageBox.Show(this, "Corrupted web.config file.", "Web Configuration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }

        /// <summary>
        /// Empty text counts as valid, meaning no exceptions. Any other text goes to IPValiator,
        /// and the label asks for comma-separated IP addresses.
        /// </summary>
        private bool IsApiHardeningInputDataValid()
        {
            var input = tbBlockFlowStudioRequestsExcept.Text;
            if (string.IsNullOrEmpty(input))
            {
                return true;
            }
            var validator = IPValiator.GetInstance();
            return validator.Validate(input);
        }

        /// <summary>
        /// Shows the exception-list label and text box only while the box is checked. This also
        /// fires when SetApiHardening sets Checked from the configuration.
        /// </summary>
        private void cbBlockFlowStudioRequests_CheckedChanged(object sender, EventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null)
            { return; }
            if (checkbox.Checked)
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
