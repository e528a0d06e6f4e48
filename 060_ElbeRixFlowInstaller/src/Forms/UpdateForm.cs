/*
 * Runs the server upgrade or service-pack dialog. The constructor takes the installation path as
 * the parent of the physical path, lists the installed components and binds the selector in update
 * mode. The apply button validates the selection and asks for confirmation. PerformUpdate then
 * checks versions, upgrade type, path and package count before running InstallService.Upgrade on a
 * background task behind a LoadingForm. That task reports back only through
 * loadingForm.DialogResult and the captured result and resultMessage variables. Only a successful
 * run sets OldVersion and NewVersion and closes the form with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Flow.Installer.Domain;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Components;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Factories;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Framework.Diagnostic.Log;
using NuGet.Versioning;
using PackageType = ElbeRix.Flow.Installer.Engine.PackageType;

namespace ElbeRix.Flow.Installer.Forms
{
    public class UpdateForm : Form
    {
        /// <summary>
        /// Callers read these after the dialog closes; both stay null unless the upgrade ends in
        /// the OK branch of PerformUpdate.
        /// </summary>
        public Version OldVersion { get; private set; }
        public Version NewVersion { get; private set; }
        /// <summary>
        /// Computed once in the constructor: true when any installed component has package type
        /// Portal2 or Portal2Client.
        /// </summary>
        public bool HasOldPortal2 { get; private set; }
        private readonly InstanceConfig instanceConfig;
        private readonly string storagePath;
        private readonly INcLogger logger;
        private readonly bool isServicePack;
        private readonly string installationPath;

        /// <summary>
        /// These types are always left out of config.Packages in PerformUpdate, even if the user
        /// selected them.
        /// </summary>
        private readonly PackageType[] portal2020Packages = { PackageType.Portal2NetCore, PackageType.Portal2Frontend, PackageType.Portal2Backend, PackageType.Portal2SessionService };
        /// <summary>
        /// Left out only when the target version is above Portal2TransitionVersion.Version.
        /// </summary>
        private readonly PackageType[] portal612Packages = { PackageType.Portal2, PackageType.Portal2Client };

        private IContainer components;
        private Panel panel1;
        private Splitter splitter1;
        private Label label1;
        private Label label2;
        private TextOnlyButton applyButton;
        private DevAge.Windows.Forms.Line line2;
        private ComponentsSelectorControl componentsSelectorControl1;
        private Panel panelStep1;
        private DevAge.Windows.Forms.LinkLabel linkLabel2;

        /// <summary>
        /// Only the keys of packageVersions are used; their UpgradeType values are ignored here.
        /// </summary>
        public UpdateForm(INcLogger logger, IPackageService packageService, Dictionary<IPackageWrapper, UpgradeType> packageVersions, string physicalPath, InstanceConfig instanceConfig, string storagePath, bool isServicePack = false)
        {
            this.instanceConfig = instanceConfig;
            this.storagePath = storagePath;
            this.isServicePack = isServicePack;
            this.logger = logger;

            var toolsWrappers = new InstallToolsWrappers(logger);

            // Must run before the text assignments below, because it creates label1 and
            // applyButton and sets their service-pack defaults.
            InitializeComponent(logger);

            if (!this.isServicePack)
            {
                Text = "Upgrade";
                label1.Text = "Elberix Flow Server Upgrade";
                applyButton.Text = "Upgrade";
            }

            // For example, a physical path of C:\Apps\Flow\Server gives C:\Apps\Flow; a root path
            // has no parent, so installationPath stays null and PerformUpdate later stops with
            // "Path not found".
            var directoryInfo = new DirectoryInfo(physicalPath).Parent;
            if (directoryInfo != null)
                installationPath = directoryInfo.FullName;

            var installedComponents = toolsWrappers.GetInstalledComponents(installationPath).ToList();

            HasOldPortal2 = installedComponents.Any(c => c.PackageType == PackageType.Portal2 || c.PackageType == PackageType.Portal2Client);

            componentsSelectorControl1.SelectionMode = ComponentSelectionMode.Update;
            // The selector gets the candidate packages, the installed package types and the
            // instance's current version, from which it derives SelectedVersion.
            componentsSelectorControl1.Bind(packageService, packageVersions.Select(p => p.Key).ToList(), installedComponents.Select(c => c.PackageType).ToList(), null, instanceConfig.Version);
            applyButton.Click += BtnStep1NextOnClick;
        }

        private void BtnStep1NextOnClick(object sender, EventArgs eventArgs)
        {
            // If the selector rejects the choice, the handler returns without a prompt.
            if (!componentsSelectorControl1.ValidatePackages())
                return;

            // Only Yes starts the work; No or Cancel leave the form open unchanged.
            if (MessageBox.Show(isServicePack ? "You are about to apply service pack. This system will be unavailable during the upgrade. Do you want to continue?" : "You are about to upgrade. This system will be unavailable during the upgrade. Do you want to continue?", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                PerformUpdate();
        }

        private void PerformUpdate()
        {
            var currentVersion = instanceConfig.Version;
            var toVersion = componentsSelectorControl1.SelectedVersion;

            // This comparison drives both the allowed-type checks and the downgrade wording below.
            var upgradeType = InstallTools.CompareVersions(currentVersion, toVersion);

            // For example, going from 6.3.10 to 6.4.0 is refused, and so is a non-service-pack run
            // from any version with minor 4 and build below 13; a run from 6.4.13 passes.
            if ((currentVersion.Major == 6 && currentVersion.Minor == 3 && currentVersion.Build < 12 && toVersion.Major == 6 && toVersion.Minor == 4) || (currentVersion.Minor == 4 && currentVersion.Build < 13 && !isServicePack))
            {
                // Each refusal closes the whole form without setting DialogResult, so the caller
                // does not see OK.
                ShowWarningPopupWithMessageAndCloseForm($"Apply latest service pack before upgrading to 6.4. ", caption: "Not supported");
                return;
            }

            if (isServicePack && !InstallTools.SupportedServicePackUpgradeTypes.Contains(upgradeType))
            {
                ShowWarningPopupWithMessageAndCloseForm($"Only service packs can be selected. ", caption: "Not supported");
                return;
            }

            if (!isServicePack && !InstallTools.SupportedUpgradeTypes.Contains(upgradeType))
            {
                ShowWarningPopupWithMessageAndCloseForm($"Only minor upgrades are supported. ", caption: "Not supported");
                return;
            }

            if (installationPath == null)
            {
                ShowWarningPopupWithMessageAndCloseForm($"Cannot find Flow installation path, please check Flow configuration. ", caption: "Path not found");
                return;
            }

            // A full upgrade needs exactly as many selected packages as CountInstalledComponents
            // expects for the target version.
            if (!isServicePack && componentsSelectorControl1.SelectedPackageTypes().Count() != CountInstalledComponents(currentVersion, toVersion))
            {
                ShowWarningPopupWithMessageAndCloseForm($"You must select all packages to perform upgrade. ", caption: "Select all packages");
                return;
            }

            // Only the two service-pack downgrade types count as a downgrade; this changes just
            // the wording of titles and messages.
            var isDowngrade = upgradeType == UpgradeType.ServicePackDowngrade || upgradeType == UpgradeType.ServicePackRevisionDowngrade;

            var operationType = isDowngrade ? "Downgrade" : "Upgrade";
            var resultMessage = $"{operationType} successful";
            var excludePortal612 = toVersion > Portal2TransitionVersion.Version;

            // The task writes result and resultMessage, which are read here after ShowDialog
            // returns; loadingForm.DialogResult signals which outcome applies.
            UpgradeResult result = null;

            var loadingForm = new LoadingForm(isDowngrade ? "Downgrading" : "Upgrading");
            // Every exit path of the task sets loadingForm.DialogResult to OK or Abort, and
            // ShowDialog below returns that value.
            loadingForm.SetLoadingTask(Task.Run(async () =>
            {
                try
                {
                    var installService = new InstallService(InstallServicesFactory.GetService<Engine.Wrappers.IServerManager>(), logger, new InstallToolsWrappers(logger));

                    var config = new UpgradeConfig
                    {
                        InstanceConfig = instanceConfig,
                        Packages = new Dictionary<PackageType, IPackageWrapper>(),
                        StoragePath = storagePath,
                        AppPath = installationPath
                    };

                    // Filtering is lazy and runs in the foreach: portal2020 types are always
                    // dropped, 6.12 portal types are dropped past the transition version, and
                    // entries with a null package are dropped.
                    var selectedPackages = componentsSelectorControl1.SelectedPackages().Where(p =>
                    {
                        if (portal2020Packages.Contains(p.Key))
                            return false;
                        if (excludePortal612 && portal612Packages.Contains(p.Key))
                            return false;
                        return p.Value != null;
                    });

                    // Add throws on a repeated key; the catch below turns that into an Abort
                    // showing the exception text.
                    foreach (var package in selectedPackages)
                        config.Packages.Add(package.Key, package.Value);

                    // Only handlers for packages that are part of this upgrade supply the folder
                    // names for the storage-path check.
                    var installedComponents = ComponentHandlerFactory.AllComponentHandlers(logger).Where(c => config.Packages.ContainsKey(c.PackageType));

                    // Stops before any upgrade work if the storage path is relative or
                    // SafeToRemove rejects it for the installation path and those folders.
                    if (!FileIOHelper.SafeToRemove(storagePath, installationPath, installedComponents.Select(c => c.FolderName).ToArray()) || !FileIOHelper.AbsolutePath(storagePath))
                    {
                        resultMessage = $"Cannot {operationType} - storage path is in the installation path";

                        loadingForm.DialogResult = DialogResult.Abort;

                        return;
                    }

                    // Status strings from the upgrade are passed on to the loading form as they
                    // arrive.
                    result = await installService.Upgrade(config, toVersion, currentVersion, isServicePack, s => loadingForm.UpdateStatus(s));

                    // The flags are checked in this order, and the first one set decides the
                    // message; a later flag is never reported.
                    if (result.ValidationError)
                    {
                        resultMessage = result.ValidationMessage;

                        loadingForm.DialogResult = DialogResult.Abort;

                        return;
                    }

                    if (result.BackupError)
                    {
                        resultMessage = $"Could not create backup before {operationType}.";

                        loadingForm.DialogResult = DialogResult.Abort;

                        return;
                    }

                    if (result.BackupClearError)
                    {
                        resultMessage = $"Could not delete backup after {operationType}.";

                        loadingForm.DialogResult = DialogResult.Abort;

                        return;
                    }


                    if (result.ImportError)
                    {
                        resultMessage = $"Import data failed during {operationType}. Please see the log and import or rollback manually.";

                        loadingForm.DialogResult = DialogResult.Abort;

                        return;
                    }

                    // OK is reached only when the upgrade returned with no error flag set.
                    loadingForm.DialogResult = DialogResult.OK;
                }
                catch (Exception e)
                {
                    // Any exception, whether from the filter, the path check or the upgrade
                    // itself, is logged, and its message is shown through the Abort branch.
                    logger.LogError("PerformUpdate exception", e);

                    resultMessage = e.Message;

                    loadingForm.DialogResult = DialogResult.Abort;
                }
            }));

            switch (loadingForm.ShowDialog())
            {
                case DialogResult.OK:
                    // A success with ManualRights shows a permissions warning in place of the
                    // success message but still counts as success.
                    if (result.ManualRights)
                        MessageBox.Show($"Installation finished with warnings: File permissions couldn't be set.", $"{operationType}", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        MessageBox.Show(resultMessage, $"{operationType}", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    OldVersion = currentVersion;
                    NewVersion = toVersion;

                    DialogResult = DialogResult.OK;

                    Close();
                    break;
                case DialogResult.Abort:
                    // After an Abort the form stays open, so the user can change the selection and
                    // try again.
                    MessageBox.Show(resultMessage, $"{operationType}", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
                default:
                    // Any DialogResult not listed throws; the values listed below it end the
                    // switch with no action.
                    throw new ArgumentOutOfRangeException("upgradeResult", $"FATAL - {operationType} result is in an unknown state. ");
                case DialogResult.None:
                case DialogResult.Cancel:
                case DialogResult.Retry:
                case DialogResult.Ignore:
                case DialogResult.Yes:
                case DialogResult.No:
                    break;
            }
        }

        /// <summary>
        /// Shows the warning and closes the form; used for every refusal in PerformUpdate.
        /// </summary>
        private void ShowWarningPopupWithMessageAndCloseForm(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            Close();
        }

        private void linkLabel1_Click(object sender, EventArgs e)
        {
            // The help page opened depends on whether the form runs in service-pack or upgrade
            // mode.
            System.Diagnostics.Process.Start(isServicePack ? "https://help.example/installation-and-upgrade/apply-service-pack" : "https://help.example/installation-and-upgrade/upgrade-installation");
        }

        /// <summary>
        /// Returns how many packages a full upgrade must select: the components installed for the
        /// current major and minor version, less those the target version no longer takes.
        /// </summary>
        private int CountInstalledComponents(Version currentVersion, Version incomingVersion)
        {
            var installedComponents = InstallTools.GetInstalledComponents(logger, installationPath, currentVersion.Major, currentVersion.Minor).ToList();

            var installedComponentsCount = installedComponents.Count;

            var lastPortal2Count = installedComponents.Count(c => c.GetType() == typeof(Portal2Component) || c.GetType() == typeof(Portal2ClientComponent));

            var lastWebServiceCount = installedComponents.Count(c => c.GetType() == typeof(ServiceComponent));

            // Example: 5 installed components, 2 of them portal and 1 service; a target of 6.13
            // gives 5-2-1=2, 6.12 gives 5-1=4, 6.11 gives 5.
            if (incomingVersion >= new Version(6, 13))
                installedComponentsCount -= lastPortal2Count;

            if (incomingVersion >= new Version(6, 12))
                installedComponentsCount -= lastWebServiceCount;

            return installedComponentsCount;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Takes the logger because the selector's constructor needs it; the titles set here are
        /// the service-pack texts, which the constructor replaces in upgrade mode.
        /// </summary>
        private void InitializeComponent(INcLogger logger)
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UpdateForm));
            this.panel1 = new Panel();
            this.splitter1 = new Splitter();
            this.label1 = new Label();
            this.label2 = new Label();
            this.applyButton = new TextOnlyButton();
            this.line2 = new DevAge.Windows.Forms.Line();
            this.panelStep1 = new Panel();
            this.linkLabel2 = new DevAge.Windows.Forms.LinkLabel();
            this.componentsSelectorControl1 = new ComponentsSelectorControl(logger);
            this.panel1.SuspendLayout();
            this.panelStep1.SuspendLayout();
            this.SuspendLayout();

            // panel1
            this.panel1.BackColor = Color.FromArgb(220, 241, 255);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(489, 64);
            this.panel1.TabIndex = 10;
            // splitter1
            this.splitter1.BackColor = Color.LightGray;
            this.splitter1.Cursor = Cursors.Default;
            this.splitter1.Dock = DockStyle.Top;
            this.splitter1.Location = new Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new Size(489, 1);
            this.splitter1.TabIndex = 10;
            this.splitter1.TabStop = false;
            // label1
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(303, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Elberix Flow Server Service Pack";
            // label2
            this.label2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.label2.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(12, 8);
            this.label2.Name = "label2";
            this.label2.Size = new Size(465, 48);
            this.label2.TabIndex = 11;
            this.label2.Text = "This system will be unavailable during upgrade. It is highly recommended to read and follow our guidelines before performing this operation.";

            this.applyButton.ActiveForeColor = Color.Black;
            this.applyButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.applyButton.DisabledForeColor = Color.LightGray;
            this.applyButton.DrawLines = false;
            this.applyButton.ForeColor = Color.Gray;
            this.applyButton.HoverForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.applyButton.Location = new Point(402, 381);
            this.applyButton.Name = "applyButton";
            this.applyButton.SelectedTab = false;
            this.applyButton.Size = new Size(75, 23);
            this.applyButton.TabIndex = 34;
            this.applyButton.Text = "Apply";
            // line2
            this.line2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.line2.FirstColor = SystemColors.ControlDark;
            this.line2.LineStyle = DevAge.Windows.Forms.LineStyle.Horizontal;
            this.line2.Location = new Point(0, 62);
            this.line2.Name = "line2";
            this.line2.SecondColor = SystemColors.ControlLightLight;
            this.line2.Size = new Size(481, 2);
            this.line2.TabIndex = 37;
            this.line2.TabStop = false;
            // panelStep1
            this.panelStep1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.panelStep1.Controls.Add(this.linkLabel2);
            this.panelStep1.Controls.Add(this.componentsSelectorControl1);
            this.panelStep1.Controls.Add(this.line2);
            this.panelStep1.Controls.Add(this.applyButton);
            this.panelStep1.Controls.Add(this.label2);
            this.panelStep1.Location = new Point(0, 64);
            this.panelStep1.Name = "panelStep1";
            this.panelStep1.Size = new Size(489, 416);
            this.panelStep1.TabIndex = 15;

            // linkLabel2
            this.linkLabel2.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.BackColor = Color.White;
            this.linkLabel2.BorderColor = Color.Black;
            this.linkLabel2.BorderRound = 0D;
            this.linkLabel2.Cursor = Cursors.Hand;
            this.linkLabel2.Font = new Font("Segoe UI", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel2.ForeColor = Color.Blue;
            this.linkLabel2.Location = new Point(362, 36);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new Size(115, 20);
            this.linkLabel2.TabIndex = 44;
            this.linkLabel2.Text = "Read more in help...";
            this.linkLabel2.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight;
            this.linkLabel2.Click += linkLabel1_Click;
            // componentsSelectorControl1
            this.componentsSelectorControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.componentsSelectorControl1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.componentsSelectorControl1.Location = new Point(4, 68);
            this.componentsSelectorControl1.Margin = new Padding(2);
            this.componentsSelectorControl1.Name = "componentsSelectorControl1";
            this.componentsSelectorControl1.SelectionMode = ComponentSelectionMode.New;
            this.componentsSelectorControl1.Size = new Size(478, 308);
            this.componentsSelectorControl1.TabIndex = 41;

            // UpdateForm
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(489, 480);
            this.Controls.Add(this.panelStep1);
            this.Controls.Add(this.panel1);
            this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            this.Name = "UpdateForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Service Pack";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelStep1.ResumeLayout(false);
            this.panelStep1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
