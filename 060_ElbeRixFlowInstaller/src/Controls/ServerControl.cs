/*
 * Shows one installed server instance as a row in the installer list: name and version labels, a
 * yes/no icon for each component, and a context menu of maintenance actions. The short constructor
 * is for entries with no IIS site and shows only the error label and the Remove link. The full
 * constructor finds the application folder, reads the installed components from its parent folder,
 * fills in missing directories in the config and builds the icons. On Load, the control validates
 * the entry and then either lists the errors or sorts the available packages into upgrades and
 * service packs for the menu. Most actions raise ServerChanged after their dialog closes so that
 * the owner can rebuild the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Domain;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Forms;
using ElbeRix.Flow.Installer.Forms.ComponentForms;
using ElbeRix.Flow.Installer.Forms.EditInstallationSettingsForm;
using ElbeRix.Flow.Installer.Forms.UninstallForm;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Properties;
using ElbeRix.Framework.Diagnostic.Log;
using ISite = ElbeRix.Flow.Installer.Engine.Wrappers.ISite;
using ElbeRix.Framework.DotNet;
using ElbeRix.Framework.WinForms.MVP;
using ElbeRix.Flow.Installer.Engine.Components;

namespace ElbeRix.Flow.Installer.Controls
{
    public class ServerControl : UserControl
    {
        private readonly ISite _site;
        private readonly string _applicationPath;
        private readonly InstanceConfig _config;
        private readonly List<IPackageWrapper> _availableVersions;

        /// <summary>
        /// Available packages whose comparison with the installed version is a supported
        /// service-pack type, each keyed to that type. BuildUpgrades fills this map; UpdateForm and
        /// UpgradeOnClick read it.
        /// </summary>
        private readonly Dictionary<IPackageWrapper, UpgradeType> _servicePacks =
            new Dictionary<IPackageWrapper, UpgradeType>();

        /// <summary>
        /// Available packages whose comparison is a supported upgrade type. One package can be in
        /// both maps.
        /// </summary>
        private readonly Dictionary<IPackageWrapper, UpgradeType> _upgrades =
            new Dictionary<IPackageWrapper, UpgradeType>();

        private readonly IPackageService _packageService;
        /// <summary>
        /// When true, the name label adds the site name in parentheses after the instance name.
        /// </summary>
        private readonly bool _showSiteName;

        private readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// These items are created in OnLoad, so BuildUpgrades and showContextMenu_Click can use
        /// them only after Load has run.
        /// </summary>
        private ToolStripMenuItem applyServicePackMenuItem;
        private ToolStripMenuItem upgradeMenuItem;
        private ToolStripMenuItem managePortal2MenuItem;

        /// <summary>
        /// Labels bind their Text to the Value property of these holders.
        /// </summary>
        public ChangeAware<string> ServerName { get; } = new ChangeAware<string>();
        public ChangeAware<string> ServerVersion { get; } = new ChangeAware<string>();
        /// <summary>
        /// Starts as true for each AddComponentsToView run and becomes false when any shown
        /// component is not found among the installed ones. Add Component is enabled only while
        /// this is false.
        /// </summary>
        public ChangeAware<bool> FullInstallation { get; } = new ChangeAware<bool>();
        private readonly IServerManager _serverManager;
        private readonly INcLogger _logger;
        /// <summary>
        /// Stays null when the application DLL or the storage folder is missing. A null list counts
        /// as nothing installed.
        /// </summary>
        private readonly IEnumerable<IComponentHandler> _installedComponents;
        private readonly IInstallTools _installTools;
        /// <summary>
        /// AddComponentsToView sets this to true first and clears it only after every icon has been
        /// added. OnLoad treats it like a failed validation.
        /// </summary>
        private bool invalid;

        private IContainer components;
        private Label lblServerName;
        private Label lblVersion;
        private Label entryIncorrectLabel;
        private Label btnRemove;
        private TextOnlyButton showContextMenu;
        private FlowLayoutPanel installedComponentPanel;
        private PictureBox pictureBox1;
        private Panel panel1;

        /// <summary>
        /// Used when the entry has no IIS site, so _site and the package fields stay null and no
        /// Load handler is added. The labels are bound at once and show the instance name with the
        /// site name from the config.
        /// </summary>
        public ServerControl(INcLogger logger, IInstallTools installTools, InstanceConfig config, IServerManager serverManager)
        {
            _logger = logger;
            _installTools = installTools;
            _config = config;
            InitializeComponent();

            _serverManager = serverManager;

            lblServerName.DataBindings.Add("Text", ServerName, "Value");
            lblVersion.DataBindings.Add("Text", ServerVersion, "Value");

            ServerName.Value = $"{config.InstanceName} ({config.SiteName})";
            ServerVersion.Value = config.Version.ToString();
            showContextMenu.Visible = false;

            // Moves the error label and the Remove link 20 pixels down within the panel.
            entryIncorrectLabel.Top += 20;
            btnRemove.Top += 20;
            SetErrorLabel("Error:\r\n- IIS Site is not defined");
            SubscribeToBtnRemoveClickEvent();
        }

        public ServerControl(
            INcLogger logger,
            IInstallTools installTools,
            IServerManager serverManager,
            ISite site,
            string applicationPath,
            InstanceConfig config,
            List<IPackageWrapper> availableVersions,
            IPackageService packageService,
            bool showSiteName)
        {
            _logger = logger;
            _installTools = installTools;
            _serverManager = serverManager;
            _site = site;
            _applicationPath = applicationPath;
            _config = config;
            _availableVersions = availableVersions;
            _packageService = packageService;
            _showSiteName = showSiteName;
            InitializeComponent();

            // The application counts as defined only if its physical folder contains
            // bin\ElbeRix.Flow.Server.dll. Otherwise _installedComponents stays null and every
            // component shows as missing.
            if (_applicationPath == null || _site.PhysicalPath(_applicationPath) == null || !File.Exists(_site.PhysicalPath(_applicationPath) + "\\bin\\ElbeRix.Flow.Server.dll"))
            {
                SetErrorLabel("Error:\r\n- Application is not defined");
            }
            else
            {
                // The storage folder is the parent of the application folder. For example,
                // C:\Flow\App gives C:\Flow\App\.., which Directory.Exists resolves to C:\Flow.
                var storagePath = Path.Combine(_site.PhysicalPath(_applicationPath), "..");
                if (Directory.Exists(storagePath))
                {
                    _installedComponents = _installTools.GetInstalledComponents(storagePath).ToList();
                    // The parent path goes in as the appPath argument, so the directories derived
                    // from it are one level above this folder.
                    ValidateAndFixDirectories(storagePath);
                }
            }

            // This runs even when the application is not defined. In that case the validation
            // inside fails and invalid stays true.
            AddComponentsToView();

            // Menu creation, binding and validation wait for Load so they run once the control is
            // in place.
            Load += OnLoad;
        }

        /// <summary>
        /// Rebuilds the icon and name pairs in installedComponentPanel. Clearing the panel also
        /// removes the error label and Remove link that the designer placed there.
        /// </summary>
        private void AddComponentsToView()
        {
            this.invalid = true;
            try
            {
                FullInstallation.Value = true;
                installedComponentPanel.Controls.Clear();
                var physicalPath = _site.PhysicalPath(_applicationPath);
                if (physicalPath != null)
                {
                    var storagePath = Path.Combine(physicalPath, "..");
                    // When validation fails, the panel stays empty and invalid stays true.
                    if (Directory.Exists(storagePath) && ValidateCorrectness().IsCorrect)
                    {
                        foreach (var componentHandler in ComponentHandlerFactory
                            .AllComponentHandlers(_logger, _config.Version).Where(c => c.GetType() != typeof(Portal2ClientComponent))
                        )
                        {
                            PictureBox pictureBox = new PictureBox();
                            pictureBox.Margin = new Padding(2);
                            pictureBox.Size = new Size(12, 12);
                            pictureBox.Anchor = AnchorStyles.None;
                            // A handler counts as installed when an installed component has
                            // exactly the same Name string.
                            var installed = _installedComponents != null &&
                                            _installedComponents.Any(c => c.Name.Equals(componentHandler.Name));

                            if (!installed)
                            {
                                // FullInstallation is cleared before the Portal 2 override below.
                                // So a Portal2NetCore that is missing from the list but recorded
                                // in Portal2Version shows a yes icon while still keeping Add
                                // Component enabled.
                                FullInstallation.Value = false;
                            }

                            // For Portal2NetCore, a Portal2Version major above 0 in the config is
                            // enough to show it as installed. For example, 2.1 counts and 0.0 does
                            // not.
                            if (componentHandler.GetType() == typeof(Portal2NetCoreComponent) &&
                                _config.Portal2Version.Major > 0)
                            {
                                installed = true;
                            }

                            pictureBox.Image = installed ? Resources.yes : Resources.no;

                            // Each icon is followed by its name label, and the flow layout places
                            // the pairs side by side.
                            installedComponentPanel.Controls.Add(pictureBox);

                            var compLabel = new Label();
                            compLabel.AutoSize = true;
                            compLabel.Margin = new Padding(3, 0, 15, 3);
                            compLabel.Anchor = AnchorStyles.Right;
                            compLabel.TextAlign = ContentAlignment.MiddleRight;
                            compLabel.Text = componentHandler.DisplayName;
                            installedComponentPanel.Controls.Add(compLabel);
                        }
                        this.invalid = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves invalid true, so OnLoad shows the error view. Icons added
                // before the failure stay in the panel.
                this.invalid = true;
                _logger.LogError("Error loading components", ex);
            }
        }

        /// <summary>
        /// Only attaches the tooltip text. The label keeps the fixed text set in
        /// InitializeComponent.
        /// </summary>
        private void SetErrorLabel(string toolTipText)
        {
            toolTip.AutoPopDelay = 2000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;
            toolTip.SetToolTip(entryIncorrectLabel, toolTipText);
        }

        private void SubscribeToBtnRemoveClickEvent()
        {
            btnRemove.Click += (a, b) => { IncorrectEntryDeleteFunction(); };
        }

        /// <summary>
        /// WebConfiguration is never set to false here, and ApplicationPath and StoragePath start
        /// as true. So an undefined application returns early with only ApplicationDefined false.
        /// </summary>
        private ValidationResult ValidateCorrectness()
        {
            var validationResult = new ValidationResult
            {
                WebConfiguration = true,
                ApplicationPath = true,
                StoragePath = true
            };

            validationResult.ApplicationDefined = _applicationPath != null;
            if (!validationResult.ApplicationDefined)
            {
                return validationResult;
            }

            var appPath = _site.PhysicalPath(_applicationPath);
            validationResult.ApplicationPath = Directory.Exists(appPath);

            // A value under the storagePath key must be present in the site's web configuration,
            // and the folder must exist.
            var storagePath = _site.WebConfiguration(_applicationPath).TryGetValue(
                "storagePath", out var storagePathValue)
                ? storagePathValue
                : null;

            validationResult.StoragePath = storagePath != null && Directory.Exists(StoragePath);

            return validationResult;
        }

        private void OnLoad(object sender, EventArgs eventArgs)
        {
            applyServicePackMenuItem = ContextMenuHelper.CreateMenuItem("Apply Service Pack...",
                ApplyServicePackOnClick);
            upgradeMenuItem = ContextMenuHelper.CreateMenuItem("Upgrade...", UpgradeOnClick);
            managePortal2MenuItem =
                ContextMenuHelper.CreateMenuItem("Manage Portal 2...", (s, e) => ManagePortal2OnClick(s, e, false));

            // Only the second constructor reaches this point, and it binds nothing earlier.
            // The values are set before binding, so the labels show them where bindings do not follow
            // later changes (Mono).
            ServerName.Value = _config.InstanceName + (_showSiteName ? " (" + _site.Name() + ")" : string.Empty);
            ServerVersion.Value = _config.Version.ToString();

            lblServerName.DataBindings.Add("Text", ServerName, "Value");
            lblVersion.DataBindings.Add("Text", ServerVersion, "Value");

            var validationResult = ValidateCorrectness();
            // A failed component load also leads to this branch, even when the checks pass now.
            if (!validationResult.IsCorrect || invalid)
            {
                showContextMenu.Visible = false;
                installedComponentPanel.Visible = false;
                entryIncorrectLabel.Left += 50;
                btnRemove.Top += 20;

                SubscribeToBtnRemoveClickEvent();

                toolTip.AutoPopDelay = 2000;
                toolTip.InitialDelay = 1000;
                toolTip.ReshowDelay = 500;
                toolTip.ShowAlways = true;
                // The tooltip lists each failed check. For example, a defined application with a
                // missing folder and a missing storage folder gives "Error list:" followed by two
                // lines.
                var toolText = "Error list:";
                if (!validationResult.ApplicationDefined)
                {
                    toolText += "\r\n- IIS Application is not defined";
                }

                if (!validationResult.ApplicationPath)
                {
                    toolText += "\r\n- Application Path does not exist";
                }

                if (!validationResult.StoragePath)
                {
                    toolText += "\r\n- Storage Path does not exist";
                }

                toolTip.SetToolTip(entryIncorrectLabel, toolText);

                // These go back into the panel because AddComponentsToView removed them when it
                // cleared the panel.
                installedComponentPanel.Controls.Add(entryIncorrectLabel);
                installedComponentPanel.Controls.Add(btnRemove);
                installedComponentPanel.Visible = true;
            }
            else
            {
                entryIncorrectLabel.Visible = false;
                btnRemove.Visible = false;

                // Portal 2 management is disabled for versions at or below the transition version.
                if (_config.Version <= Portal2TransitionVersion.Version)
                {
                    managePortal2MenuItem.Enabled = false;
                }

                try
                {
                    // A version that cannot be compared throws here. Both update items are then
                    // disabled and given an explanatory tooltip.
                    BuildUpgrades(_availableVersions);
                }
                catch (Exception)
                {
                    applyServicePackMenuItem.Enabled = upgradeMenuItem.Enabled = false;
                    applyServicePackMenuItem.ToolTipText = upgradeMenuItem.ToolTipText =
                        "Invalid version in config. Cannot perform service pack apply.";
                }
            }
        }

        /// <summary>
        /// After a Yes, only the registry entry is removed and the list is told to refresh. Files
        /// on disk are left alone, and No does nothing.
        /// </summary>
        private void IncorrectEntryDeleteFunction()
        {
            if (MessageBox.Show(
                    "This will remove information entry only. You will still need to manually remove remainings of the installation.\r\n" +
                    "Do you want to proceed?",
                    "Remove entry", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                RegistryService.RemoveServer(_config);
                ServerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears both maps so each run starts fresh. An empty or null list returns with both maps
        /// empty and leaves the menu states unchanged.
        /// </summary>
        private void BuildUpgrades(List<IPackageWrapper> availableVersions)
        {
            if (_upgrades.Any())
            {
                _upgrades.Clear();
            }

            if (_servicePacks.Any())
            {
                _servicePacks.Clear();
            }

            if (availableVersions == null || !availableVersions.Any())
            {
                return;
            }

            var currentVersion = _config.Version;
            foreach (var package in availableVersions)
            {
                // Each package is classified once and put into every map whose supported set
                // contains its type. Dictionary.Add throws if the same key appears twice, and
                // OnLoad catches that.
                var upgradeType = InstallTools.CompareVersions(currentVersion, package.Version);
                if (InstallTools.SupportedUpgradeTypes.Contains(upgradeType))
                {
                    _upgrades.Add(package, upgradeType);
                }

                if (InstallTools.SupportedServicePackUpgradeTypes.Contains(upgradeType))
                {
                    _servicePacks.Add(package, upgradeType);
                }
            }

            // Only the upgrade item is disabled here. The service pack item stays enabled even
            // when _servicePacks is empty.
            if (!_upgrades.Any())
            {
                upgradeMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// The menu is built again on each click. The three items from OnLoad are reused, so the
        /// enabled state set there carries over.
        /// </summary>
        private void showContextMenu_Click(object sender, EventArgs e)
        {
            ContextMenuStrip menuItems = new ContextMenuStrip();

            menuItems.Items.Add(ContextMenuHelper.CreateMenuItem("Open Folder", OpenFolderOnClick));
            menuItems.Items.Add(ContextMenuHelper.CreateMenuItem("Open Storage", OpenStorageOnClick));

            menuItems.Items.Add(new ToolStripSeparator());
            menuItems.Items.Add(ContextMenuHelper.CreateMenuItem("Export Data...", ExportDataOnClick));
            menuItems.Items.Add(ContextMenuHelper.CreateMenuItem("Import Data...", ImportDataOnClick));
            menuItems.Items.Add(new ToolStripSeparator());
            menuItems.Items.Add(managePortal2MenuItem);

            menuItems.Items.Add(new ToolStripSeparator());

            menuItems.Items.Add(upgradeMenuItem);
            menuItems.Items.Add(applyServicePackMenuItem);

            var addComponentTsItem = ContextMenuHelper.CreateMenuItem("Add Component...", AddComponentOnClick);
            addComponentTsItem.Enabled = !FullInstallation.Value;
            menuItems.Items.Add(addComponentTsItem);

            menuItems.Items.Add(ContextMenuHelper.CreateMenuItem("Uninstall...", UninstallOnClick));
            menuItems.Items.Add(ContextMenuHelper.CreateMenuItem("Edit Installation Settings...", EditInstallationSettings));

            // The menu opens just below the button.
            menuItems.Show(showContextMenu, new Point(0, showContextMenu.Height));
        }

        /// <summary>
        /// Passes the service-pack map with isServicePack set. ServerChanged is raised however the
        /// dialog closes.
        /// </summary>
        private void ApplyServicePackOnClick(object sender, EventArgs e)
        {
            using (var updateForm = new UpdateForm(_logger, _packageService, _servicePacks, _site.PhysicalPath(_applicationPath),
                       _config, StoragePath, isServicePack: true))
            {
                updateForm.ShowDialog();
                ServerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void UpgradeOnClick(object sender, EventArgs e)
        {
            // Upgrades are blocked while a service pack is on offer. Only the first entry of the
            // map is checked. If it is a service pack downgrade or revision downgrade, the upgrade
            // goes ahead.
            if (_servicePacks.Count > 0 &&
                _servicePacks.FirstOrDefault().Value != UpgradeType.ServicePackDowngrade &&
                _servicePacks.FirstOrDefault().Value != UpgradeType.ServicePackRevisionDowngrade)
            {
                MessageBox.Show("Please ensure you've applied the latest service pack before upgrading",
                    "Upgrade", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (var updateForm = new UpdateForm(_logger, _packageService, _upgrades, _site.PhysicalPath(_applicationPath),
                _config, StoragePath))
            {
                if (updateForm.ShowDialog() == DialogResult.OK)
                {
                    // After a successful upgrade from minor 11 or 12 to a version with major above
                    // 6 or minor 13 or higher, any old Portal 2 is handled next. For example, 6.12
                    // to 6.13 qualifies, and so does 6.11 to 7.0. Suppression keeps ServerChanged
                    // from firing twice.
                    if (updateForm.OldVersion.Minor == 11 || updateForm.OldVersion.Minor == 12)
                    {
                        if ((updateForm.NewVersion.Major > 6 || updateForm.NewVersion.Minor >= 13) && updateForm.HasOldPortal2)
                        {
                            ManagePortal2OnClick(sender, e, true);
                        }
                    }
                }

                ServerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void AddComponentOnClick(object sender, EventArgs e)
        {
            // The installed list may be null when the application folder was not found.
            using (var addComponentForm =
                new AddComponentForm(_logger, _serverManager, _site, _applicationPath, _packageService, _availableVersions, _config,
                    _installedComponents))
            {
                addComponentForm.ShowDialog();
                ServerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void UninstallOnClick(object sender, EventArgs e)
        {
            // Data removal starts unchecked. ServerChanged is raised whatever the dialog does.
            var uninstallModel = new UninstallFormModel
            {
                ApplicationPath = _applicationPath,
                Site = _site,
                Config = _config,
                RemoveData = { Value = false }
            };

            var presenter = PresenterFactory.GetPresenter<UninstallFormPresenter>(uninstallModel);
            presenter.ServerManager = this._serverManager;
            presenter.Form.ShowDialog();

            ServerChanged?.Invoke(this, EventArgs.Empty);
        }

        private void EditInstallationSettings(object sender, EventArgs e)
        {
            var model = new EditInstallationSettingsFormModel
            {
                Config = _config,
            };
            try
            {
                // A failure while showing the settings dialog marks the row invalid, logs the
                // error and shows the message through Invoke.
                var presenter = PresenterFactory.GetPresenter<EditInstallationSettingsFormPresenter>(model);
                presenter.ServerManager = _serverManager;
                presenter.Form.ShowDialog();
                ServerChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                invalid = true;
                _logger.LogError($"Error ", ex);
                Invoke(new Action(() => MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
        }

        private void ImportDataOnClick(object sender, EventArgs e)
        {
            // Import also needs the application pool name for this application.
            ImportExportService.Import(_logger, _site.PhysicalPath(_applicationPath), StoragePath, _serverManager,
                _site.ApplicationPoolName(_applicationPath));
        }

        private void ExportDataOnClick(object sender, EventArgs e)
        {
            ImportExportService.Export(_logger, _site.PhysicalPath(_applicationPath), StoragePath);
        }

        private void OpenFolderOnClick(object sender, EventArgs eventArgs)
        {
            var physicalPath = _site.PhysicalPath(_applicationPath);
            // Opens the folder above the application folder, taken as the text before the last
            // backslash. For example, C:\Flow\App opens C:\Flow.
            Process.Start(physicalPath.Substring(0, physicalPath.LastIndexOf("\\", StringComparison.InvariantCulture)));
        }

        private void OpenStorageOnClick(object sender, EventArgs eventArgs)
        {
            Process.Start(StoragePath);
        }

        /// <summary>
        /// The management form is built on a background task while the loading form is shown. OK is
        /// set only when the application folder resolves; otherwise no management form opens.
        /// UpgradeOnClick passes true because it raises ServerChanged itself.
        /// </summary>
        private void ManagePortal2OnClick(object sender, EventArgs e, bool suppressServerChanged = false)
        {
            ComponentManagementForm portal2InstallationForm = null;
            using (var form = new LoadingForm("Getting packages..."))
            {
                form.SetLoadingTask(Task.Run(() =>
                {
                    if (_site.PhysicalPath(_applicationPath) != null)
                    {
                        portal2InstallationForm = new ComponentManagementForm(_logger, _config);
                        form.DialogResult = DialogResult.OK;
                    }
                }));
                form.ShowDialog();

                if (form.DialogResult == DialogResult.OK)
                {
                    form.Close();
                    portal2InstallationForm.ShowDialog();
                    portal2InstallationForm.Dispose();
                }

                if (!suppressServerChanged)
                {
                    ServerChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Has a FormClosed handler signature and rebuilds the component icons.
        /// </summary>
        private void RefreshComponents(object sender, FormClosedEventArgs e)
        {
            AddComponentsToView();
        }

        /// <summary>
        /// Reads storagePath from the appSettings of the opened web configuration and gives null
        /// when the key is absent.
        /// </summary>
        protected string StoragePath => _site.OpenWebConfiguration(_applicationPath)
            .AppSettings.Settings["storagePath"]?.Value;

        /// <summary>
        /// Fills an empty Directory with the folder one level above appPath and an empty
        /// StorageDirectory with the parent of StoragePath. The registry is written once, and only
        /// if a value changed. For example, C:\Flow\App\.. gives C:\, and D:\Data\Storage gives
        /// D:\Data.
        /// </summary>
        private void ValidateAndFixDirectories(string appPath)
        {
            var updated = false;
            if (string.IsNullOrEmpty(_config.Directory))
            {
                _config.Directory = new DirectoryInfo(appPath + "\\..").FullName;
                updated = true;
            }

            if (string.IsNullOrEmpty(_config.StorageDirectory))
            {
                _config.StorageDirectory = new DirectoryInfo(StoragePath + "\\..").FullName;
                updated = true;
            }

            if (updated)
            {
                RegistryService.UpdateDirectories(_config);
            }
        }

        public event EventHandler ServerChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel starts out holding the error label and the Remove link, which
        /// AddComponentsToView clears away and OnLoad adds back.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblServerName = new Label();
            this.lblVersion = new Label();
            this.entryIncorrectLabel = new Label();
            this.btnRemove = new Label();
            this.showContextMenu = new TextOnlyButton();
            this.installedComponentPanel = new FlowLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.panel1 = new Panel();
            this.installedComponentPanel.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblServerName
            // 
            this.lblServerName.AutoEllipsis = true;
            this.lblServerName.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblServerName.Location = new Point(14, 14);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new Size(130, 17);
            this.lblServerName.TabIndex = 0;
            this.lblServerName.Text = "ServerName";
            this.lblServerName.TextAlign = ContentAlignment.TopRight;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoEllipsis = true;
            this.lblVersion.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.ForeColor = SystemColors.GrayText;
            this.lblVersion.Location = new Point(-9, 31);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(153, 15);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "Version";
            this.lblVersion.TextAlign = ContentAlignment.TopRight;
            // 
            // entryIncorrectLabel
            // 
            this.entryIncorrectLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.entryIncorrectLabel.Font = new Font("Segoe UI", 8.25F);
            this.entryIncorrectLabel.ForeColor = Color.Red;
            this.entryIncorrectLabel.Location = new Point(3, 0);
            this.entryIncorrectLabel.Name = "entryIncorrectLabel";
            this.entryIncorrectLabel.Size = new Size(469, 25);
            this.entryIncorrectLabel.TabIndex = 8;
            this.entryIncorrectLabel.Text = "Entry is incorrect. Fix errors or remove entry";
            this.entryIncorrectLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnRemove.Cursor = Cursors.Hand;
            this.btnRemove.Font = new Font("Segoe UI", 8.25F);
            this.btnRemove.ForeColor = Color.Gray;
            this.btnRemove.Location = new Point(478, 0);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(103, 24);
            this.btnRemove.TabIndex = 9;
            this.btnRemove.Text = "Remove";
            this.btnRemove.TextAlign = ContentAlignment.MiddleRight;
            // 
            // showContextMenu
            // 
            this.showContextMenu.ActiveForeColor = Color.Black;
            this.showContextMenu.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.showContextMenu.BackgroundImage = Resources.menu_button;
            this.showContextMenu.BackgroundImageLayout = ImageLayout.Center;
            this.showContextMenu.Cursor = Cursors.Hand;
            this.showContextMenu.DisabledForeColor = Color.LightGray;
            this.showContextMenu.DrawLines = false;
            this.showContextMenu.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.showContextMenu.ForeColor = Color.Gray;
            this.showContextMenu.HoverForeColor = Color.FromArgb(0, 192, 192);
            this.showContextMenu.Location = new Point(754, 3);
            this.showContextMenu.Name = "showContextMenu";
            this.showContextMenu.SelectedTab = false;
            this.showContextMenu.Size = new Size(43, 58);
            this.showContextMenu.TabIndex = 10;
            this.showContextMenu.Click += new EventHandler(this.showContextMenu_Click);
            // 
            // installedComponentPanel
            // 
            this.installedComponentPanel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.installedComponentPanel.Controls.Add(this.entryIncorrectLabel);
            this.installedComponentPanel.Controls.Add(this.btnRemove);
            this.installedComponentPanel.Location = new Point(172, 17);
            this.installedComponentPanel.Name = "installedComponentPanel";
            this.installedComponentPanel.Size = new Size(638, 24);
            this.installedComponentPanel.TabIndex = 11;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.pictureBox1.BackgroundImage = Resources.left_background;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(41, 63);
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(221, 221, 222);
            this.panel1.Location = new Point(152, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(2, 63);
            this.panel1.TabIndex = 13;
            // 
            // ServerControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblServerName);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.showContextMenu);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.installedComponentPanel);
            this.Name = "ServerControl";
            this.Size = new Size(800, 63);
            this.installedComponentPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Holds the results of the checks made by ValidateCorrectness. The entry is correct only
        /// when all four flags are true.
        /// </summary>
        private class ValidationResult
        {
            public bool ApplicationDefined { get; set; }
            public bool ApplicationPath { get; set; }
            public bool StoragePath { get; set; }
            public bool WebConfiguration { get; set; }
            public bool IsCorrect => ApplicationDefined && ApplicationPath && StoragePath && WebConfiguration;
        }
    }
}
