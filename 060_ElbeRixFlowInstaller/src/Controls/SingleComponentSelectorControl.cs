/*
 * Shows one installable component as a checkbox plus a text box with a button for choosing a local
 * .nupkg file, and reports which package should be installed for it. Bind stores the handler,
 * mode, version and package service and sets the checkbox state, so most other members need Bind
 * to have run first. Checkbox changes go through UpdatePackageSelector and then the
 * selectionChanged callback. When the server component gets a package, its version is written to
 * the static ServerVersion.serverVersion, which every instance's ValidatePackages reads for an
 * offline major/minor compatibility check.
 */
namespace ElbeRix.Flow.Installer.Controls
{
    using ElbeRix.Flow.Installer.Engine;
    using ElbeRix.Flow.Installer.Engine.Components;
    using NuGet.Versioning;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using ElbeRix.Framework.Diagnostic.Log;
    using ElbeRix.Framework.DotNet;

    public partial class SingleComponentSelectorControl : UserControl
    {
        /// <summary>
        /// Bind reads this to choose the checkbox state, so it has to be set before Bind is called.
        /// </summary>
        public ComponentSelectionMode SelectionMode { get; set; }
        private IComponentHandler componentHandler;
        private Version specificVersion;
        private IPackageService packageService;
        private bool installed;
        private bool isOnline;
        /// <summary>
        /// Reads componentHandler, so it throws a NullReferenceException until Bind has run.
        /// </summary>
        public PackageType PackageType { get { return componentHandler.PackageType; } }

        private readonly INcLogger _logger;
        /// <summary>
        /// Maps the requested Version to the NuGetVersion used for online package lookups and
        /// checks.
        /// </summary>
        private readonly Func<Version, NuGetVersion> versionFinderFunc;
        /// <summary>
        /// Assigned at the end of Bind and called with the handler's runtime type whenever the
        /// checkbox changes.
        /// </summary>
        Action<Type> selectionChanged;

        public SingleComponentSelectorControl(INcLogger logger, Func<Version, NuGetVersion> versionFinderFunc)
        {
            InitializeComponent();
            _logger = logger;
            this.versionFinderFunc = versionFinderFunc;
            devComponent.Button.Click += Button_Click;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // SetPackage also runs with null, after a cancelled dialog or a failed load, which
            // clears the selection and the text box.
            var package = GetLocalPackage(componentHandler.PackageType);
            SetPackage(package);
            if (componentHandler.Name == "server" && package != null)
            {
                // Asks the handler named "service" whether it supports the chosen server's
                // major.minor version, and passes the answer to ServerSelected subscribers.
                var serviceValideForVersion = ComponentHandlerFactory
                    .AllComponentHandlers(_logger)
                    .SingleOrDefault(c => c.Name == "service")
                    .ValidForVersion(package.Version.Major, package.Version.Minor);

                OnServerSelected(serviceValideForVersion);
            }
        }

        public event EventHandler<bool> ServerSelected;

        protected virtual void OnServerSelected(bool serviceValideForVersion)
        {
            var handler = ServerSelected;
            if (handler != null)
                handler(this, serviceValideForVersion);
        }

        /// <summary>
        /// An installed component counts as selected only in Update mode; for example, installed
        /// and checked in any other mode gives false.
        /// </summary>
        public bool Selected { get { return (!installed || SelectionMode == ComponentSelectionMode.Update) && cbComponent.Checked; } }
        public bool Checked { get { return cbComponent.Checked; } set { cbComponent.Checked = value; } }

        public void SetVersion(Version specificVersion)
        {
            this.specificVersion = specificVersion;
            UpdatePackageSelector();
        }

        public void SetPackage(IPackageWrapper package)
        {
            SelectedPackage.Value = package;
            devComponent.TextBox.Text = package == null ? null : package.VersionString;
            // The static value is shared by all instances and is not cleared when the package is
            // null, so a previously chosen server version stays in effect.
            if (componentHandler.Name == "server" && package != null)
            {
                //Save server version to use in other components
                ServerVersion.serverVersion = package.Version;
            }
        }
        public IPackageWrapper GetPackage()
        {
            // Portal2NetCore has no real package, so a placeholder is returned in every mode.
            if (this.PackageType == PackageType.Portal2NetCore)
            {
                return new FakePackage(PackageType.Portal2NetCore, "Portal 2");
            }
            // Online with a fixed version, the package is fetched from the service and a missing
            // one throws; otherwise the locally chosen package is returned, which may be null.
            if (isOnline && specificVersion != null)
            {
                var foundVersion = versionFinderFunc(specificVersion);
                var package = packageService.GetPackage(PackageType, foundVersion);
                if (package == null)
                {
                    throw new DataMisalignedException(string.Format("Missing package for {0}", PackageType));
                }
                return package;
            }
            return SelectedPackage.Value;
        }

        /// <summary>
        /// Fields are assigned before the checkbox is touched because setting Checked can raise
        /// CheckedChanged, which calls UpdatePackageSelector and reads them. selectionChanged is
        /// assigned last, so those changes don't reach the callback.
        /// </summary>
        public void Bind(IComponentHandler componentHandler, Version specificVersion, bool installed, IPackageService packageService, bool isOnline, Action<Type> selectionChanged)
        {
            this.isOnline = isOnline;
            this.packageService = packageService;
            this.componentHandler = componentHandler;
            this.specificVersion = specificVersion;
            this.installed = installed;
            this.cbComponent.Text = "Elberix Flow " + this.componentHandler.DisplayName;

            // In Update mode the checkbox is locked and mirrors whether the component is
            // installed.
            if (SelectionMode == ComponentSelectionMode.Update)
            {
                cbComponent.Enabled = false;
                cbComponent.Checked = this.installed;
            }
            else if (this.installed)
            {
                cbComponent.Enabled = false;
                cbComponent.Checked = true;
                this.devComponent.TextBox.Text = "Installed";
                this.devComponent.Enabled = false;
            }
            else if (componentHandler.Required)
            {
                cbComponent.Enabled = false;
                cbComponent.Checked = true;
                UpdatePackageSelector();
            }
            else
            {
                cbComponent.Checked = false;
            }

            // Inline handlers get their checkbox indented from x=3 to x=20.
            if (this.componentHandler.Inline)
            {
                this.cbComponent.Location = new System.Drawing.Point(20, 3);
            }

            // The picker is hidden and a placeholder is preselected, so the offline check in
            // ValidatePackages finds a non-null package.
            if (this.componentHandler.PackageType == PackageType.Portal2NetCore)
            {
                this.devComponent.Visible = false;
                SelectedPackage.Value = new FakePackage(PackageType.Portal2NetCore, "Portal 2");
            }
            this.selectionChanged = selectionChanged;
        }

        private IPackageWrapper GetLocalPackage(PackageType package)
        {
            // Returns null when the dialog is cancelled; load errors are shown in a message box
            // and also give null.
            using (var fd = new OpenFileDialog() { Filter = "Nuget Package (*.nupkg)|*.nupkg" })
            {
                if (fd.ShowDialog() != DialogResult.OK)
                    return null;
                try
                {
                    return packageService.GetLocalPackage(package, fd.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "Failed to load package", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return null;
            }
        }

        /// <summary>
        /// The isOnline parameter hides the field of the same name. Installed or unchecked
        /// components pass straight away. Offline, a real package must match the server's
        /// major.minor: with server 2.3, a selected 2.4 fails while 2.3.7 passes. Placeholder
        /// packages skip that check.
        /// </summary>
        public bool ValidatePackages(bool isOnline)
        {
            if (installed)
                return true; //Installed already

            if (!cbComponent.Checked)
                return true; //Not selected

            if (isOnline && !packageService.CheckPackage(PackageType, versionFinderFunc(specificVersion)))
            {
                MessageBox.Show("Missing package for: " + this.componentHandler.DisplayName, "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if (!isOnline && SelectedPackage.Value == null)
            {
                MessageBox.Show("Missing package for: " + this.componentHandler.DisplayName, "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            //Validate if packages are compatible in offline mode
            if (!isOnline && SelectedPackage.Value != null && ServerVersion.serverVersion != null && SelectedPackage.Value.GetType() != typeof(FakePackage))
            {
                if (SelectedPackage.Value.Version.Major != ServerVersion.serverVersion.Major || SelectedPackage.Value.Version.Minor != ServerVersion.serverVersion.Minor)
                {
                    MessageBox.Show("Server package is not compatible for: " + this.componentHandler.DisplayName, "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Refreshes the picker before notifying, so the callback sees the updated text box state.
        /// </summary>
        private void cbComponent_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePackageSelector();
            if (selectionChanged != null)
                selectionChanged(componentHandler.GetType());
        }

        /// <summary>
        /// Online without a fixed version, the picker follows the checkbox and is emptied. Online
        /// with a version, it is disabled and shows, for example, "1.2.3-Server" when checked.
        /// Offline, it is enabled only when checked and its text is cleared.
        /// </summary>
        private void UpdatePackageSelector()
        {
            if (isOnline && specificVersion == null)
            {
                this.devComponent.Enabled = cbComponent.Checked;
                this.devComponent.TextBox.Text = string.Empty;
                return;
            }
            this.devComponent.Enabled = !isOnline && cbComponent.Checked;
            this.devComponent.TextBox.Text = (isOnline && cbComponent.Checked)
                ? string.Format("{0}-{1}", specificVersion, componentHandler.DisplayName)
                : string.Empty;
        }

        public ChangeAware<IPackageWrapper> SelectedPackage { get; } = new ChangeAware<IPackageWrapper>();

        public void Enable()
        {
            Enabled = true;
        }

        /// <summary>
        /// Unchecking first raises CheckedChanged, so listeners learn the component is deselected
        /// before the control is greyed out.
        /// </summary>
        public void Disable()
        {
            if (this.Selected)
                this.cbComponent.Checked = false;
            Enabled = false;
        }

        /// <summary>
        /// Installed or unselected components pass. Otherwise the user is asked whether to continue
        /// despite unmet prerequisites, and Yes returns true.
        /// </summary>
        public bool ValidatePrerequisites()
        {
            if (installed)
                return true; //Installed already

            if (!Selected)
                return true;

            //Get unfulfilled prerequisites
            var missing = componentHandler
                .GetPrerequisites()
                .Where(p => !p.Fulfilled)
                .Select(p => p.Name)
                .ToArray();

            if (missing.Any())
            {
                // A single missing feature is named alone; several are joined with commas.
                return MessageBox.Show(missing.Length == 1
                        ? "Can not detect windows feature: " + missing[0] + ", do you want to continue anyway?"
                        : "Can not detect windows features: " + string.Join(", ", missing) + ". \n\rDo you want to continue anyway?",
                        "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
            }

            return true;
        }
    }
}
