/*
 * Main window of a server-manager installer. When first shown it checks the registry for IIS and
 * ASP.NET and closes if either is missing. Otherwise it loads the package repository, starts a
 * background check of a NuGet feed for a newer installer, and loads the server list. Each long
 * step runs as a Task handed to a modal LoadingForm, which the task closes by setting the form's
 * DialogResult; UI work from those tasks goes through Invoke. Servers flow from
 * presenter.RefreshServers into model.Servers.Value, whose PropertyChanged handler rebuilds
 * pnlServers, so SetModel must be called before the form is shown.
 */
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Flow.Installer.Forms.ComponentForms;
using ElbeRix.Flow.Installer.Forms.InstallForm;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Properties;
using Settings = ElbeRix.Flow.Installer.Properties.Settings;
using ElbeRix.Framework.WinForms.MVP;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Protocol.Core.Types;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Installer.Forms.MainForm
{
    public class MainFormView : Form, IView
    {
        private readonly MainFormPresenter presenter;
        /// <summary>
        /// Assigned once by SetModel and read by OnServersChanged and Install.
        /// </summary>
        private MainFormModel model;
        /// <summary>
        /// Package id looked up on the feed for self-updates, and passed to the extractor when
        /// unpacking the downloaded package.
        /// </summary>
        private const string ManagerPackageId = "ElbeRix.Flow.Installer";

        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Label lblFlowVersion;
        private Panel panel2;
        private Splitter splitter1;
        private Label label1;
        private FlowLayoutPanel pnlServers;
        private TextOnlyButton showContextMenu;

        public MainFormView(MainFormPresenter presenter)
        {
            this.presenter = presenter;
            InitializeComponent();
            // Appends the version of the assembly containing this type to the designer text,
            // giving "Tool for managing installations (v. …)".
            lblFlowVersion.Text += " (v. " + Framework.Util.AssemblyUtil.GetAssemblyVersion(GetType()).VersionInfo + ")";

            // Startup checks run on Shown rather than here, so the message boxes and loading
            // dialogs have a visible window behind them and Close acts on a displayed form.
            Shown += (a, b) => OnFormShown();
            // The scroll settings are changed while AutoScroll is off and then it is turned back
            // on, so the panel scrolls only through AutoScroll with a zero horizontal range;
            // server controls are fitted to the panel width instead.
            pnlServers.HorizontalScroll.Maximum = 0;
            pnlServers.AutoScroll = false;
            pnlServers.VerticalScroll.Visible = false;
            pnlServers.AutoScroll = true;
        }

        public void SetModel(MainFormModel model)
        {
            // Only the first model is taken and later calls are ignored, so the PropertyChanged
            // handler is attached at most once.
            if (this.model == null)
            {
                this.model = model;
                this.model.Servers.PropertyChanged += (a, b) => OnServersChanged();
            }
        }

        /// <summary>
        /// Runs on every change of Servers and rebuilds the panel from the model's control list.
        /// Width is panel width minus 6 (795 gives 789), the same rule pnlServers_SizeChanged
        /// applies on resize.
        /// </summary>
        private void OnServersChanged()
        {
            pnlServers.Controls.Clear();
            foreach (var item in model.Servers.Value)
            {
                item.Width = pnlServers.Width - 6;
                item.Anchor = AnchorStyles.None;
                pnlServers.Controls.Add(item);
            }
        }

        private void OnFormShown()
        {
            // Collects one line per missing feature; staying empty means both checks passed.
            string missingItems = string.Empty;
            if (!Engine.RegistryService.GetIIS())
            {
                missingItems += "IIS not found.\r\n";
            }
            if (!Engine.RegistryService.GetAspNet())
            {
                missingItems += "ASP.NET 4 not found.\r\n";
            }
            if (!string.IsNullOrEmpty(missingItems))
            {
                missingItems += "Please install Windows Feature before running the installer";

                MessageBox.Show(missingItems, "Windows features not found", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Close();
                return;
            }

            // The repository load blocks in its own modal dialog before the later steps; a failed
            // load only shows a message and startup continues.
            TryLoadRepository();
            // The update check is fire-and-forget on the thread pool and every exception is
            // swallowed, so an unreachable feed does not stop startup; RefreshServers runs
            // meanwhile.
            Task.Run(async () =>
            {
                try
                {
                    await CheckInstallerVersion();
                }
                catch { }
            });
            RefreshServers();
        }

        private async Task CheckInstallerVersion()
        {
            var source = new NuGet.Configuration.PackageSource(Settings.Default.NugetServer);
            var sourceRepository = new SourceRepository(source, Repository.Provider.GetCoreV3());
            // Queries the feed with caching disabled, excluding prerelease and unlisted versions,
            // so only the latest stable listed version is compared.
            var metaDataResource = await sourceRepository.GetResourceAsync<MetadataResource>();

            using (var cacheContext = new SourceCacheContext())
            {
                cacheContext.NoCache = true;
                var latest = await metaDataResource.GetLatestVersion(
                       ManagerPackageId, false, false, cacheContext, NullLogger.Instance, System.Threading.CancellationToken.None);

                // A null result, meaning the package was not found, skips the prompt. For example,
                // feed 2.1.0 against a running 2.0.5 prompts; equal or older versions do not.
                if (latest != null && latest.Version > Framework.Util.AssemblyUtil.GetAssemblyVersion(typeof(Program)).ToVersion())
                {
                    if (MessageBox.Show("There is a new version of Elberix Flow Classic Server Manager available. " +
                        "We recommend that you always use the latest version. Do you want to update now?",
                        "New Version", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Written by the download task and read inside the Invoke after the dialog
                        // returns OK.
                        string installerFile = null;
                        var form = new LoadingForm("Downloading");
                        async Task DownloadPackageTask()
                        {
                            try
                            {
                                // Each download gets a fresh temp folder named from a new short
                                // GUID; an existing folder with that name is deleted first.
                                var tempPath = Path.Combine(Path.GetTempPath(), Framework.Util.GuidExtensions.ToShortGuid(Guid.NewGuid()));
                                if (Directory.Exists(tempPath)) Directory.Delete(tempPath, true);

                                using (var cache = new SourceCacheContext())
                                {
                                    cache.NoCache = true;
                                    var findPackagesById = await sourceRepository.GetResourceAsync<FindPackageByIdResource>();
                                    using (var stream = new MemoryStream())
                                    {
                                        // Both a true return and a non-empty stream are needed;
                                        // otherwise the user is told and the dialog is aborted.
                                        if (await findPackagesById.CopyNupkgToStreamAsync(
                                            ManagerPackageId, latest, stream, cache, NullLogger.Instance, System.Threading.CancellationToken.None)
                                            && stream.Length > 0)
                                        {
                                            // Rewinds the stream, which the copy left at its end,
                                            // so extraction reads from the start.
                                            stream.Position = 0;
                                            NugetExtractor.ExtractContents(tempPath, stream, ManagerPackageId);
                                            // Takes the first .exe in the top level of the
                                            // extracted folder; with none, installerFile stays
                                            // null and nothing is launched.
                                            installerFile = Directory.EnumerateFiles(tempPath).FirstOrDefault(f => f.EndsWith(".exe"));
                                            form.DialogResult = DialogResult.OK;
                                        }
                                        else
                                        {
                                            this.Invoke(new Action(() =>
                                            {
                                                MessageBox.Show(this, "The newer version is currently unavailable, please try again later.", "Upgrade failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            }));
                                            form.DialogResult = DialogResult.Abort;
                                            return;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                this.Invoke(new Action(() =>
                                {
                                    MessageBox.Show(this, ex.Message, "Upgrade failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }));
                                form.DialogResult = DialogResult.Abort;
                            }
                        }

                        // This method runs on a pool thread, so the task starts here and the modal
                        // dialog is shown on the UI thread through Invoke.
                        form.SetLoadingTask(Task.Run(DownloadPackageTask));
                        this.Invoke(new Action(() =>
                        {
                            if (form.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(installerFile))
                            {
                                // Starts the downloaded installer and closes this window.
                                System.Diagnostics.Process.Start(installerFile);
                                Close();
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Opens the install dialog with the model's package versions and a copied list of instance
        /// configs. After OK with InstallPortal2 set, it opens component management for the new
        /// instance.
        /// </summary>
        private void Install()
        {
            var presenter = PresenterFactory.GetPresenter<InstallFormPresenter>(new InstallFormModel()
            {
                PackageWrappers = this.model.FlowServerVersions,
                InstanceConfigs = this.presenter.InstanceConfigs.ToList()
            });

            Engine.Containers.InstallResult installResult;
            DialogResult result;
            using (var form = presenter.Form)
            {
                result = form.ShowDialog();
                // The result is read before the using block disposes the form.
                installResult = presenter.FormView.InstallResult;
            }
            if (result == DialogResult.OK && installResult.InstallPortal2)
            {
                var form = new ComponentManagementForm(this.presenter.Logger, installResult.InstanceConfig);
                form.ShowDialog();
            }

            // Refreshes whether the install succeeded or was cancelled.
            RefreshServers();
        }

        /// <summary>
        /// Loads servers on a pool thread behind a modal loading dialog. Each server's
        /// ServerChanged triggers another full refresh, and assigning model.Servers.Value on the UI
        /// thread fires OnServersChanged.
        /// </summary>
        private void RefreshServers()
        {
            var form = new LoadingForm("Loading servers");
            form.SetLoadingTask(Task.Run(() =>
            {
                var servers = this.presenter.RefreshServers();
                foreach (var server in servers)
                {
                    server.ServerChanged += (a, b) => RefreshServers();
                }

                // The assignment is skipped when the window handle does not exist, but the dialog
                // is closed either way.
                if (IsHandleCreated)
                    Invoke(new Action(() => { model.Servers.Value = servers; }));

                form.DialogResult = DialogResult.OK;
            }));
            form.ShowDialog();
        }

        private void TryLoadRepository()
        {
            var form = new LoadingForm("Loading repository");
            form.SetLoadingTask(Task.Run(async () =>
            {
                var result = await this.presenter.TryLoadRepository();
                // A null or empty result means success; any other text is an error message shown
                // to the user.
                if (!string.IsNullOrEmpty(result))
                {
                    Invoke(new Action(() =>
                    {
                        MessageBox.Show(this, result, "Repository load failed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }));
                    form.DialogResult = DialogResult.Abort;
                    return;
                }
                form.DialogResult = DialogResult.OK;
            }));
            form.ShowDialog();
        }

        private void showContextMenu_Click(object sender, EventArgs e)
        {
            // A new menu is built on each click.
            var menu = new ContextMenuStrip()
            {
                Items =
                {
                    ContextMenuHelper.CreateMenuItem("Install New", (a, b) => Install()),
                    ContextMenuHelper.CreateMenuItem("Refresh", (a, b) => RefreshServers()),
                    new ToolStripSeparator(),
                    ContextMenuHelper.CreateMenuItem("Help", (a, b) => System.Diagnostics.Process.Start("https://help.example/installation-and-upgrade/new-installation")),
                }
            };

            // Opens the menu directly below the button's bottom-left corner.
            menu.Show(showContextMenu, new System.Drawing.Point(0, showContextMenu.Height));
        }

        private void pnlServers_SizeChanged(object sender, EventArgs e)
        {
            // Layout is suspended while every ServerControl is resized so the panel lays out once.
            pnlServers.SuspendLayout();
            foreach (var control in pnlServers.Controls.OfType<ServerControl>())
            {
                control.Width = pnlServers.Width - 6;
            }
            pnlServers.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container when present.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 is a header docked at the top with logo, title, version label and menu button.
        /// pnlServers is anchored on all sides, flows top-down and does not wrap, so servers stack
        /// in one column.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFormView));
            this.panel1 = new Panel();
            this.showContextMenu = new TextOnlyButton();
            this.lblFlowVersion = new Label();
            this.panel2 = new Panel();
            this.splitter1 = new Splitter();
            this.label1 = new Label();
            this.pnlServers = new FlowLayoutPanel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.showContextMenu);
            this.panel1.Controls.Add(this.lblFlowVersion);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(819, 64);
            this.panel1.TabIndex = 10;
            // 
            // showContextMenu
            // 
            this.showContextMenu.ActiveForeColor = System.Drawing.Color.Black;
            this.showContextMenu.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.showContextMenu.BackgroundImage = Resources.menu_button;
            this.showContextMenu.BackgroundImageLayout = ImageLayout.Center;
            this.showContextMenu.Cursor = Cursors.Hand;
            this.showContextMenu.DisabledForeColor = System.Drawing.Color.LightGray;
            this.showContextMenu.DrawLines = false;
            this.showContextMenu.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.showContextMenu.ForeColor = System.Drawing.Color.Gray;
            this.showContextMenu.HoverForeColor = System.Drawing.Color.FromArgb(0, 192, 192);
            this.showContextMenu.Location = new System.Drawing.Point(754, 9);
            this.showContextMenu.Name = "showContextMenu";
            this.showContextMenu.SelectedTab = false;
            this.showContextMenu.Size = new System.Drawing.Size(53, 45);
            this.showContextMenu.TabIndex = 12;
            this.showContextMenu.Click += new EventHandler(this.showContextMenu_Click);
            // 
            // lblFlowVersion
            // 
            this.lblFlowVersion.AutoSize = true;
            this.lblFlowVersion.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFlowVersion.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblFlowVersion.Location = new System.Drawing.Point(154, 34);
            this.lblFlowVersion.Name = "lblFlowVersion";
            this.lblFlowVersion.Size = new System.Drawing.Size(168, 13);
            this.lblFlowVersion.TabIndex = 11;
            this.lblFlowVersion.Text = "Tool for managing installations";
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = ImageLayout.Center;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(146, 58);
            this.panel2.TabIndex = 10;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.LightGray;
            this.splitter1.Cursor = Cursors.Default;
            this.splitter1.Dock = DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(819, 1);
            this.splitter1.TabIndex = 10;
            this.splitter1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(151, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(146, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Server Manager";
            // 
            // pnlServers
            // 
            this.pnlServers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlServers.FlowDirection = FlowDirection.TopDown;
            this.pnlServers.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlServers.Location = new System.Drawing.Point(12, 77);
            this.pnlServers.Name = "pnlServers";
            this.pnlServers.Size = new System.Drawing.Size(795, 343);
            this.pnlServers.TabIndex = 14;
            this.pnlServers.WrapContents = false;
            this.pnlServers.SizeChanged += new EventHandler(this.pnlServers_SizeChanged);
            // 
            // MainFormView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(220, 241, 255);
            this.ClientSize = new System.Drawing.Size(819, 432);
            this.Controls.Add(this.pnlServers);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("elberix-icon-app")));
            this.MinimumSize = new System.Drawing.Size(835, 471);
            this.Name = "MainFormView";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Elberix Flow Classic Server Manager";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
