/*
 * Runs the launcher's login window: it reads the server list and saved credentials through a
 * LoginPresenter, lets the user pick or type a server, and on login connects, checks the server's
 * Studio version, and then installs, updates or simply starts the matching Studio before hiding
 * itself. Background tasks started on Load build the install tab and check NuGet for a newer
 * launcher; their UI work is marshalled back with Invoke. The server combo box and text boxes are
 * wrapper controls whose inner ComboBox and TextBox are set in the constructor, and every later
 * access casts them back to those types. Long operations run through the shared ProgressService
 * over the content panel.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using Elberix.Flow.Studio.Common;
using Elberix.Flow.Studio.Common.Forms;
using Elberix.Flow.Studio.Common.Model;
using Elberix.Flow.Studio.Common.Presenter;
using Elberix.Flow.Studio.Launcher.Controls;
using Elberix.Flow.Studio.Launcher.Installer;
using Elberix.Flow.Studio.Launcher.Properties;
using Elberix.Flow.Studio.Launcher.Utilities;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Framework.Util;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using Label = System.Windows.Forms.Label;

namespace Elberix.Flow.Studio.Launcher.Forms
{
    public partial class LoginForm : ExceptionHandleForm, ILoginView
    {
        /// <summary>
        /// Log4NetLogger adapted to the Microsoft.Extensions.Logging interface; used for the
        /// step-by-step debug trace of the login flow.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger logger = new Log4NetLogger();
        private readonly LauncherContext context;
        private readonly LoginPresenter presenter;
        private readonly ProgressService progressService;
        private readonly VersionManager versionManager;
        /// <summary>
        /// Created hidden in the constructor at the content panel's position; not used elsewhere in
        /// this form.
        /// </summary>
        private RestoreSessionControl restoreSessionControl;
        /// <summary>
        /// Stays null until the background task in LoginFormLoad builds it, so every use except
        /// InstallLabelClick checks for null; InstallLabelClick is reachable only after that task
        /// enables installLabel.
        /// </summary>
        private InstallerControl installerControl;

        /// <summary>
        /// Set in OnLoad and passed to the presenter for loading, saving and login, so handlers
        /// that use it assume OnLoad has already run.
        /// </summary>
        private string serverSettingsFile;
        /// <summary>
        /// Result of the presenter's URL check, filled only when the save-server icon is clicked
        /// with no list item selected; reset to null at the start of each click.
        /// </summary>
        private (string pin, string url)? serverData = null;
        /// <summary>
        /// Set by SetServerUrl; makes BindModel show the given URL as text instead of selecting the
        /// last-used server.
        /// </summary>
        private bool urlOverriden;

        public LoginForm(LauncherContext context, VersionManager manager)
        {
            this.context = context;
            this.InitializeComponent();
            // The progress overlay is drawn over contentPanel, so every long call below shows
            // progress there rather than over the install tab.
            this.progressService = new ProgressService(contentPanel, 6);
            // Reads the TimeOut app setting in milliseconds, falling back to 100000 ms (100
            // seconds) when it is missing or unparsable.
            var timeout = TimeSpan.FromMilliseconds(GetTimeout(100000));

            this.presenter = new LoginPresenter(
                this,
                new DesignerClientProvider(
                    LoginCommon.GetDeviceId(),
                    LoginCommon.GetDeviceName(),
                    timeout));
            this.versionManager = manager;

            // These two subscriptions are removed again in OnFormClosing.
            this.LocationChanged += InvalidateCustomControls;
            this.SizeChanged += InvalidateCustomControls;

            loginButton.BackColor = Color.FromArgb(0, 170, 229);
            exitButton.BackColor = Color.FromArgb(204, 204, 204);
            var actualUserControl = new TextBox();
            // The inner control type matters: BindModel, LoginButtonClick and the other handlers
            // cast GetControl() back to TextBox.
            userTextBox.SetControl(actualUserControl);

            // Both PasswordChar and UseSystemPasswordChar are set; with the system flag on, the
            // system mask character is used in place of '*'.
            var passwordControl = new TextBox { PasswordChar = '*', UseSystemPasswordChar = true };
            passwordTextBox.SetControl(passwordControl);

            var comboBoxCore = new ComboBox { FormattingEnabled = true };
            // Later code casts GetControl() to ComboBox and its items to ServerModel, so only
            // ServerModel instances may be added to this list.
            serverComboBox.SetControl(comboBoxCore);
            comboBoxCore.KeyDown += (sender, args) =>
            {
                // Acts only while the drop-down list is open and the key is Delete; any other key
                // press is left to the combo box.
                if (!comboBoxCore.DroppedDown || args.KeyCode != Keys.Delete)
                {
                    return;
                }

                // Suppressing the key stops the Delete from also editing the combo box text after
                // the item is removed.
                args.SuppressKeyPress = true;
                presenter.RemoveServer((ServerModel)comboBoxCore.SelectedItem);
                comboBoxCore.Text = string.Empty;
                // The shortened list is written straight to the settings location, so the deletion
                // survives a restart.
                presenter.SaveCurrentServerList(this.serverSettingsFile);
            };

            this.restoreSessionControl = new RestoreSessionControl(this.context)
            {
                Visible = false,
                Left = this.contentPanel.Left,
                Top = this.contentPanel.Top,
                Parent = this
            };

            var helpLink = new LinkLabel.Link();
            // The help URL is the helpLinkBase app setting with a fixed path appended;
            // HelpLinkLabel_LinkClicked reads it back from LinkData.
            helpLink.LinkData = $"{ConfigurationManager.AppSettings["helpLinkBase"]}flow-studio/installation-and-login";

            helpLinkLabel.Links.Add(helpLink);
        }

        private void OnSaveServerPictureBoxOnMouseHover(object sender, EventArgs e)
        {
            // A new ToolTip is created on each hover event and attached to the picture box.
            var tip = new ToolTip();
            tip.SetToolTip(saveServerPictureBox, "Save the server or show the configuration. ");
        }

        private void OnSaveServerPictureBoxOnMouseEnter(object sender, EventArgs e)
        {
            saveServerPictureBox.Image = Resources.inbox_filter_starred_active;
        }

        private void OnSaveServerPictureBoxOnMouseLeave(object sender, EventArgs e)
        {
            saveServerPictureBox.Image = Resources.inbox_filter_starred_pressed;
        }

        private async void OnSaveServerPictureBoxOnClick(object sender, EventArgs e)
        {
            // Cleared first so a URL check from an earlier click cannot decide which branch below
            // runs.
            serverData = null;
            var selectedServer = (ServerModel)((ComboBox)serverComboBox.GetControl()).SelectedItem;
            if (selectedServer == null)
            {
                // With nothing picked from the list, the typed text is checked through the
                // presenter under the progress overlay, and its result decides whether the popup
                // gets a URL or a ServerModel.
                serverData = await progressService.ExecuteWithProgress(presenter.CheckServerUrlAsync());
            }

            // Converts the icon's position from contentPanel coordinates to screen and back to
            // this form's client coordinates.
            var client = PointToClient(saveServerPictureBox.Parent.PointToScreen(this.saveServerPictureBox.Location));
            // The popup point is the icon's right edge and one and a half icon heights down; for a
            // 24x24 icon at client (550, 193) that is (574, 229).
            var popupPoint = new Point(client.X + saveServerPictureBox.Width, client.Y + saveServerPictureBox.Height * 3 / 2);
            // Adds the form's Bounds origin and 10 more pixels down; with Bounds at (100, 50) the
            // example point becomes (674, 289).
            var anchorPoint = new Point(Bounds.X + popupPoint.X, Bounds.Y + popupPoint.Y + 10);
            var saveServerPopUpForm = new LoginServerSaveForm(presenter) { AnchorPoint = anchorPoint };

            // When the user picks a server in the popup, the same ServerModel is selected in the
            // main combo box, which fires the SelectedIndexChanged handler set up in BindModel.
            saveServerPopUpForm.SelectServer += (o, model) =>
            {
                ((ComboBox)this.serverComboBox.GetControl()).SelectedItem = model;
            };
            if (serverData != null)
            {
                await saveServerPopUpForm.SetSelectedItemData(serverData.Value.url, presenter.GetServers());
            }
            else
            {
                // Receives the selected ServerModel, which may be null if the URL check returned
                // null as well.
                saveServerPopUpForm.SetSelectedItemData(selectedServer, presenter.GetServers());
            }
            // CoverForm presents the popup over this form; TopMost and Activate then bring the
            // popup to the front.
            CoverForm.Show(this, saveServerPopUpForm);
            saveServerPopUpForm.TopMost = true;
            saveServerPopUpForm.Activate();
        }

        private int GetTimeout(int defaultValue)
        {
            // Refreshing the section rereads appSettings from the config file, so an edited
            // TimeOut is seen without the cached copy.
            ConfigurationManager.RefreshSection("appSettings");
            if (!ConfigurationManager.AppSettings.AllKeys.Contains("TimeOut"))
            {
                return defaultValue;
            }

            // NumberStyles.Any with the invariant culture accepts group separators, so "30,000"
            // yields 30000 ms, while "abc" falls back to the default.
            return int.TryParse(
                       ConfigurationManager.AppSettings["TimeOut"],
                       NumberStyles.Any,
                       CultureInfo.InvariantCulture,
                       out var value)
                   ? value
                   : defaultValue;
        }

        private void InvalidateCustomControls(object sender, EventArgs eventArgs)
        {
            // Only the remember checkbox is repainted when the form moves or resizes.
            rememberCheckbox.Invalidate();
        }

        /// <summary>
        /// NuGet package id that CheckLauncherVersion queries and downloads to update the launcher
        /// itself.
        /// </summary>
        private const string LauncherPackageId = @"ElbeRix.Flow.Studio";

        protected override async void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event, so LoginFormLoad runs here, before
            // serverSettingsFile is set below.
            base.OnLoad(e);
            if (!DesignMode)
            {
                this.Icon = Resources.Flow;
                this.ShowIcon = true;
            }

            // Settings live in a fixed folder under the user's roaming AppData; this path is what
            // the presenter reads and writes.
            this.serverSettingsFile = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                @"ElbeRix\6.0.0\");
            // Enter triggers login and Escape triggers exit from anywhere on the form.
            this.AcceptButton = this.loginButton;
            this.CancelButton = this.exitButton;
            try
            {
                // The presenter loads the server list and is expected to call BindModel with the
                // resulting model.
                await progressService.ExecuteWithProgress(presenter.OnLoadAsync(serverSettingsFile));
            }
            catch (IOException)
            {
                // An IOException is treated as the settings file being locked, hence the request
                // to close running Studio instances.
                MessageBox.Show(
                    "Unable to read Flow Studio settings. Please close all active Studio instances and try again. ",
                    "Studio settings error. ",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    @"Unknown error while trying to read Studio settings. " + Environment.NewLine + @"Internal message: " + ex.Message,
                    @"Studio settings error.",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Unsubscribes the handlers added in the constructor.
            this.LocationChanged -= InvalidateCustomControls;
            this.SizeChanged -= InvalidateCustomControls;
            base.OnFormClosing(e);
        }

        #region ILoginView Members

        public void BindModel(LoginModel model)
        {
            // Runs the binding on the UI thread, so the presenter may call this from a background
            // thread.
            Invoke(new Action(
                       () =>
                       {
                           var serverCombo = (ComboBox)this.serverComboBox.GetControl();

                           // Items are cleared and re-added in name order, so a repeated bind
                           // leaves no duplicates in the list.
                           serverCombo.Items.Clear();

                           foreach (var localServer in model.Servers.OrderBy(x => x.Name))
                           {
                               serverCombo.Items.Add(localServer);
                           }

                           // SingleOrDefault throws if more than one server is flagged LastUsed,
                           // so at most one may carry the flag; with none, PinOrUrl becomes null.
                           var lastUsedServer = model.Servers.SingleOrDefault(x => x.LastUsed);
                           model.PinOrUrl = lastUsedServer?.Url;

                           // Each call to BindModel adds these handlers to the same combo box.
                           serverCombo.SelectedIndexChanged += (sender, args) =>
                           {
                               // Picking a list item sets the model's target to that server's Url
                               // and records it as the last-selected server.
                               model.PinOrUrl = ((ServerModel)serverCombo.SelectedItem).Url;
                               SetLastSelectedItem();
                           };

                           serverCombo.TextChanged += (sender, args) =>
                           {
                               // If the text equals a server's Name, the model gets that server's
                               // Url; for example with a server named "Main", typing "Main" yields
                               // its Url while any other text is passed through unchanged.
                               if (serverCombo.Items.Cast<ServerModel>().Any(i => i.Name == serverCombo.Text) && !string.IsNullOrEmpty(serverCombo.Text))
                               {
                                   // Clicking on localServer
                                   model.PinOrUrl = serverCombo.Items.Cast<ServerModel>().First(i => i.Name == serverCombo.Text).Url;
                               }
                               else
                               {
                                   // Typing
                                   model.PinOrUrl = serverCombo.Text;
                               }
                           };

                           // Without an override the last-used server is selected, which triggers
                           // the handlers above; with one, the override URL is shown as text
                           // instead.
                           if (!this.urlOverriden)
                           {
                               serverCombo.SelectedItem = lastUsedServer;
                           }
                           else
                           {
                               serverCombo.Text = model.ServerUrl;
                           }

                           // Items show their Name in the list while Url is the value member.
                           serverCombo.DisplayMember = nameof(ServerModel.Name);
                           serverCombo.ValueMember = nameof(ServerModel.Url);

                           ((TextBox)userTextBox.GetControl()).DataBindings.Clear();
                           ((TextBox)userTextBox.GetControl()).DataBindings.Add("Text", model, "User");

                           ((TextBox)passwordTextBox.GetControl()).DataBindings.Clear();
                           ((TextBox)passwordTextBox.GetControl()).DataBindings.Add("Text", model, "Password");

                           // Clearing before Add is needed because WinForms throws if a second
                           // binding is added for the same property.
                           rememberCheckbox.DataBindings.Clear();
                           rememberCheckbox.DataBindings.Add("Checked", model, "RememberCredentials");

                           azureAuthCheckbox.DataBindings.Clear();
                           // Checked is bound to UseExternalAuthentication, yet the password field
                           // is only shown or hidden by azureAuthCheckbox_Click on user clicks.
                           azureAuthCheckbox.DataBindings.Add("Checked", model, "UseExternalAuthentication");
                       }));
        }
        #endregion

        private void exitButton_Click(object sender, EventArgs e)
        {
            // Records the selected server before closing, so it becomes the last-used one on the
            // next start.
            SetLastSelectedItem();
            this.Close();
        }

        private void azureAuthCheckbox_Click(object sender, EventArgs e)
        {
            // With external authentication the password is not entered here, so its box and label
            // are hidden and disabled.
            var azureAuth = azureAuthCheckbox.Checked;
            passwordTextBox.Visible = !azureAuth;
            passwordTextBox.Enabled = !azureAuth;
            passwordLabel.Visible = !azureAuth;
        }

        private async void LoginButtonClick(object sender, EventArgs e)
        {
            // The presenter's current URL comes from PinOrUrl, kept in step with the combo box by
            // the handlers set in BindModel.
            var server = presenter.CurrentUrl();
            logger.LogDebug("[LoginClick] Got server URL!");

            var login = ((TextBox)userTextBox.GetControl()).Text;
            logger.LogDebug("[LoginClick] Got login!");

            // Only the user name is checked here; server and password checks are left to the
            // presenter.
            if (string.IsNullOrWhiteSpace(login))
            {
                MessageBox.Show("User name cannot be empty", "Login error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            logger.LogDebug("[LoginClick] Check if session is already opened!");
            // If a Studio session for this server and user already runs, it is brought to the
            // front and no new login happens.
            if (this.context.IsSessionOpened(server, login))
            {
                context.FocusStudio(server, login);
                return;
            }

            // Disabled for the whole attempt to block a second click; it is re-enabled on success
            // and on FlowClientUserMessageException.
            loginButton.Enabled = false;

            // The selected server is recorded before connecting, so it counts as last used even if
            // the login fails.
            SetLastSelectedItem();
            try
            {
                logger.LogDebug("[LoginClick] Trying to get contact...");
                // Connect returns the server contact, whose NcAssemblyVersion decides which of the
                // four branches below runs.
                var contact = await progressService.ExecuteWithProgress(this.presenter.Connect());
                logger.LogDebug("[LoginClick] ... got contact!");

                // Minor versions below 4 are rejected; for example a 6.3 server only gets a
                // warning, while 6.4 goes on to the install checks.
                if (contact.NcAssemblyVersion.Minor < 4)
                {
                    MessageBox.Show($"Studio 6.{contact.NcAssemblyVersion.Minor} is not supported. Please install standalone application", "Server incompatibile", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (!versionManager.IsInstalled(VersionConverter.ToNc(contact.NcAssemblyVersion).ToVersion()))
                {
                    logger.LogDebug("[LoginClick] Trying to install and launch studio...");
                    await this.InstallAndLaunch(
                        contact,
                        server,
                        login,
                        "Studio was installed successfully, but the following problem occurred:");
                    logger.LogDebug("[LoginClick] ... installed and launched!");
                }
                else if (!versionManager.IsLatestVersionInstalled(VersionConverter.ToNc(contact.NcAssemblyVersion).ToVersion()))
                {
                    logger.LogDebug("[LoginClick] Trying to update and launch studio...");
                    await this.UpdateAndLaunch(
                        contact,
                        server,
                        login,
                        "Studio was updated successfully, but the following problem occurred:");
                    logger.LogDebug("[LoginClick] ... updated and launched!");
                }
                else
                {
                    logger.LogDebug("[LoginClick] Trying to launch Studio...");
                    await LaunchStudio(contact, server, login);
                    logger.LogDebug("[LoginClick] ... launched!");
                }
                loginButton.Enabled = true;
            }
            catch (FlowClientUserMessageException ex)
            {
                // Only this exception type is caught; its message is shown to the user as is.
                logger.LogDebug("[LoginClick] Exception was caught: " + ex.Message);
                logger.LogError(ex, $"Error connecting to server");
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                loginButton.Enabled = true;
            }
        }

        private async Task UpdateAndLaunch(FlowServerContact contact, string server, string login, string errorPrefixMessage)
        {
            // If that Studio version is already open, no upgrade is tried and Studio is launched
            // with the update prefix message kept.
            if (versionManager.IsStudioVersionOpened(VersionConverter.ToNc(contact.NcAssemblyVersion).ToVersion()))
            {
                await LaunchStudio(contact, server, login, errorPrefixMessage);
                return;
            }

            if (MessageBox.Show($"Studio 6.{contact.NcAssemblyVersion.Minor} update is available. Do you want to install it?", @"Studio Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.Enabled = false;
                var message = string.Empty;
                // The upgrade runs on a pool thread; failures are turned into a user message in
                // the captured variable instead of being thrown, and it is read after the await.
                await progressService.ExecuteWithProgress(Task.Run(async () =>
                {
                    try
                    {
                        await versionManager.Upgrade(VersionConverter.ToNc(contact.NcAssemblyVersion).ToVersion());
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        logger.LogError(e, "Error uninstalling studio: Unauthorized access exception");
                        message = "There was a problem while uninstalling the Studio. Please make sure all the instances were properly closed.";
                    }
                    catch (Exception e)
                    {
                        logger.LogError(e, "Error uninstalling studio");
                        message = "There was problem processing your request. Please validate manually.";
                    }
                }));
                // A failed upgrade shows the message, re-enables the form and returns without
                // launching Studio.
                if (!string.IsNullOrEmpty(message))
                {
                    MessageBox.Show(message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Enabled = true;
                    return;
                }

                this.Enabled = true;
            }
            else
            {
                // When the user declines the update, the prefix is cleared so later login errors
                // do not claim an update took place.
                errorPrefixMessage = null;
            }

            await LaunchStudio(contact, server, login, errorPrefixMessage);
        }

        private async Task InstallAndLaunch(FlowServerContact contact, string server, string login, string errorPrefixMessage)
        {
            // Without a working installer control, meaning it is not built yet or NuGet could not
            // be reached, the user is only told to install from the Install tab, and nothing is
            // launched.
            if (installerControl == null || !installerControl.HasNugetConnection)
            {
                MessageBox.Show(
                    $"Studio 6.{contact.NcAssemblyVersion.Minor} is not installed. You can install it manually via Install tab.",
                    @"Studio not installed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else if (MessageBox.Show(
                    $"Studio 6.{contact.NcAssemblyVersion.Minor} is not installed. Do you want to install it now and run afterwards?",
                    @"Studio not installed",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The form is disabled for both the install and the launch; the finally re-enables
                // it even when either throws, and the exception then passes to the caller.
                this.Enabled = false;
                try
                {
                    await progressService.ExecuteWithProgress(Task.Run(async () =>
                    {
                        await versionManager.Install(VersionConverter.ToNc(contact.NcAssemblyVersion).ToVersion());
                    }));
                    await LaunchStudio(contact, server, login, errorPrefixMessage);
                }
                finally
                {
                    this.Enabled = true;
                }
            }
        }

        private async Task LaunchStudio(FlowServerContact contact, string server, string login, string errorPrefixMessage = null)
        {
            logger.LogDebug("[LaunchStudio] Trying to log in as " + login);
            // The presenter performs the login; a null session means no session was opened and
            // nothing is launched.
            var session = await progressService.ExecuteWithProgress(this.presenter.Login(serverSettingsFile, contact, errorPrefixMessage));
            if (session != null)
            {
                logger.LogDebug("[LaunchStudio] Clearing selection...");
                // Typed text that matches no list item is cleared before the form hides.
                ClearSelection();
                logger.LogDebug("[LaunchStudio] ... done!");

                // DialogResult is set to OK before Studio is launched with the session's
                // SittingKey and the form is hidden.
                this.DialogResult = DialogResult.OK;

                logger.LogDebug("[LaunchStudio] Trying to launch Studio on server '" + server + "' with login '" + login + "'...");
                this.context.LaunchStudio(server, login, session.SittingKey, VersionConverter.ToNc(contact.NcAssemblyVersion));
                logger.LogDebug("[LaunchStudio] ... Studio was launched!");

                // The form is hidden, not closed, once Studio has started.
                Visible = false;
            }
            else
            {
                logger.LogDebug("[LaunchStudio] FAILURE - no session established!");
            }
        }

        private void SetLastSelectedItem()
        {
            // Only a server picked from the list is recorded; free text typed in the box is
            // ignored here.
            var selectedServer = (ServerModel)((ComboBox)this.serverComboBox.GetControl()).SelectedItem;

            if (selectedServer != null)
            {
                presenter.SetLastSelectedItem(selectedServer);
            }
        }

        private void ClearSelection()
        {
            // Clears the text only when no list item is selected.
            if (((ComboBox)this.serverComboBox.GetControl()).SelectedItem == null)
            {
                ((ComboBox)this.serverComboBox.GetControl()).Text = @"";
            }
        }

        public void SetServerUrl(string parametersUrl)
        {
            presenter.SetServerUrl(parametersUrl);
            // Must be called before BindModel runs for the override to take effect there.
            urlOverriden = true;
        }

        private void InstallLabelClick(object sender, EventArgs e)
        {
            // Swaps the login panel for the installer control at the same position; the header
            // labels' colors show which tab is active.
            contentPanel.Visible = false;
            headerLabel.ForeColor = Color.LightGray;
            // installerControl is not null-checked here because installLabel is enabled only after
            // the control has been built.
            installerControl.RefreshVersions();
            installerControl.Visible = true;
            installLabel.ForeColor = Color.White;
        }

        private void HeaderLabelClick(object sender, EventArgs e)
        {
            // The installer control may not exist yet, so only the login panel is restored in that
            // case.
            if (installerControl != null)
            {
                installerControl.Visible = false;
                installLabel.ForeColor = Color.LightGray;
            }

            contentPanel.Visible = true;
            headerLabel.ForeColor = Color.White;
        }

        private void LoginFormResize(object sender, EventArgs e)
        {
            if (installerControl == null)
            {
                return;
            }

            // Keeps the installer control over the content panel, which is anchored to none and so
            // moves as the form resizes.
            installerControl.Top = contentPanel.Top;
            installerControl.Left = contentPanel.Left;
        }

        private void LoginFormLoad(object sender, EventArgs e)
        {
            if (installerControl == null)
            {
                // Building InstallerControl runs off the UI thread; afterwards it is parented and
                // positioned on the UI thread, and only then is the Install tab enabled.
                Task.Run(() =>
                {
                    try
                    {
                        installerControl = new InstallerControl(versionManager);
                        Invoke(new Action(() =>
                        {
                            installerControl.Top = contentPanel.Top;
                            installerControl.Left = contentPanel.Left;
                            installerControl.Parent = contentPanel.Parent;
                            installLabel.Enabled = true;
                        }));
                    }
                    catch (System.Net.WebException ex)
                    {
                        // A WebException means NuGet could not be reached: installerControl stays
                        // null, the Install tab stays disabled and the login panel is shown.
                        Invoke(new Action(() =>
                        {
                            this.logger.LogError(ex, "Error connecting to nuget server");
                            MessageBox.Show(
                                @"Cannot connect to NuGet server. Please revise your Launcher config.",
                                @"Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                            contentPanel.Visible = true;
                            headerLabel.ForeColor = Color.White;
                        }));
                    }
                });
                // The launcher update check runs in the background, and any exception from it is
                // swallowed so it never blocks login.
                Task.Run(async () =>
                {
                    try
                    {
                        await CheckLauncherVersion();
                    }
                    catch
                    {
                    }
                });
            }
        }

        private void HelpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only a string LinkData is opened, using the shell's default handler for the URL.
            if (e.Link.LinkData is string link)
                Process.Start(link);
        }

        private async Task CheckLauncherVersion()
        {
            // The feed address comes from the NugetAddress app setting and is used as a NuGet V3
            // source.
            var source = new PackageSource(ConfigurationManager.AppSettings["NugetAddress"]);
            var sourceRepository = new SourceRepository(source, Repository.Provider.GetCoreV3());

            // Get latest metadata about package
            var metadataResource = await sourceRepository.GetResourceAsync<MetadataResource>();
            // NoCache forces a fresh query, so a newly published launcher is seen at once.
            using (var cacheContext = new SourceCacheContext
            {
                NoCache = true
            })
            {
                // The two false arguments exclude prerelease and unlisted versions.
                var latest = await metadataResource
                    .GetLatestVersion(LauncherPackageId, false, false, cacheContext, NullLogger.Instance, CancellationToken.None);

                // Updating is offered only when the feed's latest version is strictly higher than
                // the running assembly's version.
                if (latest != null && latest.Version > AssemblyUtil.GetAssemblyVersion(typeof(Program)).ToVersion())
                {
                    if (MessageBox.Show(@"There is a newer version of Elberix Flow Studio Launcher available. Do you want to update now?", @"New Version", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        string installerFile = null;
                        var form = new LoadingForm(@"Downloading");
                        form.SetLoadingTask(Task.Run(async () =>
                        {
                            try
                            {
                                // A unique temporary folder is made from a new GUID; if one
                                // already exists with that name, it is deleted first.
                                var tempDirectory = Path.Combine(Path.GetTempPath(), GuidExtensions.ToShortGuid(Guid.NewGuid()));
                                if (Directory.Exists(tempDirectory))
                                    Directory.Delete(tempDirectory, true);
                                using (var cacheCtx = new SourceCacheContext {NoCache = true})
                                {
                                    var resource = await sourceRepository.GetResourceAsync<FindPackageByIdResource>();

                                    // Download package and extract it to tempDirectory
                                    using (var packageStream = new MemoryStream())
                                    {
                                        var packageDownloaded = await resource.CopyNupkgToStreamAsync(
                                            LauncherPackageId,
                                            latest,
                                            packageStream,
                                            cacheCtx,
                                            NullLogger.Instance,
                                            CancellationToken.None);
                                        // A failed or empty download aborts the loading form after
                                        // telling the user to try again later.
                                        if (!packageDownloaded || (packageStream.Length == 0))
                                        {
                                            Invoke(new Action(() => MessageBox.Show(this, @"The newer version is currently unavailable, please try again later.", @"Upgrade failed", MessageBoxButtons.OK, MessageBoxIcon.Error)));
                                            form.DialogResult = DialogResult.Abort;
                                            return;
                                        }
                                        // The stream is rewound after being written so extraction
                                        // reads it from the start.
                                        packageStream.Position = 0;
                                        NugetExtractor.ExtractContents(tempDirectory, packageStream, LauncherPackageId);
                                        // The first .exe found at the top level of the extracted
                                        // folder is taken as the installer; if none is there,
                                        // installerFile stays null and nothing is started.
                                        installerFile = Directory.EnumerateFiles(tempDirectory).FirstOrDefault(f => f.EndsWith(".exe"));
                                        form.DialogResult = DialogResult.OK;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Invoke(new Action(() => MessageBox.Show(this, ex.Message, @"Upgrade failed", MessageBoxButtons.OK, MessageBoxIcon.Error)));
                                form.DialogResult = DialogResult.Abort;
                            }
                        }));

                        // The loading dialog is shown modally on the UI thread; the download task
                        // above closes it through DialogResult.
                        Invoke(new Action(() =>
                        {
                            if (form.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(installerFile))
                            {
                                // The installer is started and the launcher closes, so the
                                // installer can replace the running launcher.
                                Process.Start(installerFile);
                                Close();
                            }
                        }));
                    }
                }
            }
        }
    }
}
