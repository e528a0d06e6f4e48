/*
 * Lists the installable components for one version and lets the user pick a package for each. Bind
 * stores the package service, the version list (null means offline) and the installed package
 * types; BindCore then binds the version combo box and PopulateControls rebuilds one
 * SingleComponentSelectorControl row per component handler. A change of selected version rebuilds
 * or retargets the rows, and a row's selection change re-evaluates which dependent rows are
 * enabled. SelectedVersion, SelectedPackages, SelectedPackageTypes and ValidatePackages all read
 * the current rows, so Bind must run before them.
 */
using System.ComponentModel;

namespace ElbeRix.Flow.Installer.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Helpers;
    using NuGet.Versioning;
    using Engine;
    using Engine.Components;
    using Framework.Diagnostic.Log;
    using Framework.DotNet;
    using Framework.Util;

    public class ComponentsSelectorControl : UserControl
    {
        private readonly INcLogger _logger;
        /// <summary>
        /// True when a version list was passed in and, in the first Bind overload, still has
        /// entries after filtering; when false the combo box is disabled and the version comes from
        /// the selected server row.
        /// </summary>
        private bool isOnline;
        private readonly ChangeAware<IPackageWrapper> selectedVersion = new ChangeAware<IPackageWrapper>( );
        private readonly ChangeAware<List<IPackageWrapper>> flowServerVersions = new ChangeAware<List<IPackageWrapper>>( );
        private Version installedVersion;
        private IPackageService packageService;
        private List<IPackageWrapper> packageVersionsOrNull;
        private List<PackageType> installedPackageTypes;
        /// <summary>
        /// Version the rows were last built for; SelectedVersionChanged rebuilds only when
        /// CompareMajorAndMinorOnly reports a difference from it, or when the new version is null.
        /// </summary>
        private Version lastPopulatedVersion;

        /// <summary>
        /// Keyed by the handler's runtime type, which is what handler Dependencies() lists are
        /// matched against; a second handler of the same type would make Add throw.
        /// </summary>
        private readonly Dictionary<Type, (IComponentHandler handler, SingleComponentSelectorControl control)> controls =
            new Dictionary<Type, (IComponentHandler handler, SingleComponentSelectorControl control)>( );

        private IContainer components = null;
        private ComboBox cbFlowVersion;
        private GroupBox groupBox1;
        private Label label15;
        private Label label14;
        private FlowLayoutPanel componentsPanel;
        private Label label1;

        public ComponentsSelectorControl( INcLogger logger )
        {
            this._logger = logger;
            InitializeComponent( );

            // Subscribed after InitializeComponent so that setting selectedVersion, from BindCore
            // or the combo box, can drive SelectedVersionChanged.
            selectedVersion.PropertyChanged += SelectedVersionChanged;
        }

        public ComponentSelectionMode SelectionMode
        {
            get;
            set;
        }

        /// <summary>
        /// Narrows the list to selectedVersion. Example: three versions online and 5.2.0 requested
        /// but absent, so the filtered list is empty, the control goes offline and a single
        /// FakePackage "Missing version 5.2.0" is added so the combo box still has one entry.
        /// </summary>
        public void Bind( IPackageService packageService, List<IPackageWrapper> packageVersionsOrNull, List<PackageType> installedPackageTypes, Version selectedVersion, Version installedVersion )
        {
            this.installedVersion = installedVersion;

            isOnline = packageVersionsOrNull != null;
            if ( selectedVersion != null )
            {
                // Recorded before filtering, so it holds the requested version even when no
                // package matches it.
                ServerVersion.serverVersion = selectedVersion;
                // we only care about this version
                packageVersionsOrNull = packageVersionsOrNull?.Where( p => p.Version.Equals( selectedVersion ) ).ToList( );
            }

            // A null list stays null here; BindCore substitutes its own "Offline" entry in that
            // case.
            if ( packageVersionsOrNull != null && !packageVersionsOrNull.Any( ) )
            {
                //no packages of this version online - offline mode
                isOnline = false;
                packageVersionsOrNull.Add( new FakePackage( PackageType.Server, $"Missing version {selectedVersion}" ) );
            }

            this.packageService = packageService;
            this.packageVersionsOrNull = packageVersionsOrNull;
            this.installedPackageTypes = installedPackageTypes;
            BindCore( packageService, packageVersionsOrNull, installedPackageTypes );

            if ( selectedVersion != null )
            {
                // Enables and checks the "service" row only when the handler named "service" is
                // valid for the selected version's major and minor parts.
                UpdateServiceComponent( ComponentHandlerFactory.AllComponentHandlers( _logger ).SingleOrDefault( c => c.Name == "service" )
                    .ValidForVersion( selectedVersion.Major, selectedVersion.Minor ) );
            }
        }

        /// <summary>
        /// No version filter, no installed package types (so no Portal2 row is skipped), and
        /// installedVersion keeps whatever it already held.
        /// </summary>
        public void Bind( IPackageService packageService, List<IPackageWrapper> packageVersionsOrNull )
        {
            isOnline = packageVersionsOrNull != null;
            this.packageService = packageService;
            this.packageVersionsOrNull = packageVersionsOrNull;
            this.installedPackageTypes = new List<PackageType>( );
            BindCore( packageService, packageVersionsOrNull, installedPackageTypes );
        }

        private void SelectedVersionChanged( object sender, PropertyChangedEventArgs e )
        {
            // Offline the version is always null, so every change rebuilds the rows.
            var version = isOnline ? selectedVersion.Value?.Version : null;
            if (version == null || version.CompareMajorAndMinorOnly( lastPopulatedVersion ) != 0 )
            {
                PopulateControls( packageService, packageVersionsOrNull, installedPackageTypes, version );
            }
        }

        public Version SelectedVersion
        {
            // Online the combo box choice decides; offline the first checked row that holds a
            // package decides.
            get => isOnline ? selectedVersion.Value.Version : GetOfflineSelectedVersion( );
        }

        private Version GetOfflineSelectedVersion( )
        {
            // in offline mode, we let the server package dictate the version of all other packages
            // so we won't let the other packages change it
            return
                componentsPanel.Controls
                    .OfType<SingleComponentSelectorControl>( )
                    .FirstOrDefault( c => c.Selected && c.SelectedPackage.Value != null )?.SelectedPackage.Value?.Version;
        }

        private void BindCore( IPackageService packageService, List<IPackageWrapper> packageVersionsOrNull, List<PackageType> installedPackageTypes )
        {
            // A null list becomes one "Offline" FakePackage so the combo box and selectedVersion
            // are never empty.
            this.flowServerVersions.Value = packageVersionsOrNull ?? new List<IPackageWrapper>( new[] {new FakePackage( PackageType.Server, "Offline" ), } );
            this.selectedVersion.Value = this.flowServerVersions.Value.FirstOrDefault( );

            cbFlowVersion.DataBindings.Add( "DataSource", this.flowServerVersions, "Value" );
            cbFlowVersion.DataBindings.Add( "SelectedItem", this.selectedVersion, "Value" );
            cbFlowVersion.DisplayMember = "VersionString";

            cbFlowVersion.Enabled = isOnline;

            var version = isOnline ? selectedVersion.Value?.Version : null;
            // Rows are built here even if the selectedVersion assignment above already triggered a
            // rebuild.
            PopulateControls( packageService, packageVersionsOrNull, installedPackageTypes, version );
        }

        private void PopulateControls( IPackageService packageService, List<IPackageWrapper> packageVersionsOrNull, List<PackageType> installedPackageTypes, Version versionOrNull )
        {
            // The old rows are discarded completely, so any selection on them is lost on each
            // rebuild.
            lastPopulatedVersion = versionOrNull;
            controls.Clear( );

            componentsPanel.Controls.Clear( );
            var handlers = ComponentHandlerFactory.AllComponentHandlers( _logger, versionOrNull );
            // Any installed package type at all suppresses the Portal2NetCoreComponent row below.
            var portal2Coexists = installedPackageTypes.Any();
            foreach ( var handler in handlers )
            {
                if (portal2Coexists && handler is Portal2NetCoreComponent)
                    continue;

                // With an installed version, handlers not valid for its major.minor get no row.
                if (installedVersion != null && !handler.ValidForVersion(installedVersion.Major, installedVersion.Minor))
                    continue;

                // The callback turns a version into the PackageVersion of the first package with
                // an equal Version.
                var control = new SingleComponentSelectorControl( this._logger, v => packageVersionsOrNull.FirstOrDefault( p => p.Version == v ).PackageVersion );
                this.componentsPanel.Controls.Add( control );
                control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                control.Location = new System.Drawing.Point( 0, 0 );
                control.Margin = new Padding( 0 );
                control.Size = new System.Drawing.Size( 455, 26 );
                control.TabIndex = 0;
                control.SelectionMode = SelectionMode;

                // Same value for every row: true when there is no list or every entry is a
                // FakePackage; its negation goes to Bind.
                bool playingPinball = packageVersionsOrNull == null || packageVersionsOrNull.All( p => p.GetType( ) == typeof( FakePackage ) );

                // The third argument says whether this handler's package type is already
                // installed; selection changes are routed to OnPackageSelectionChanged.
                control.Bind( handler, versionOrNull, installedPackageTypes.Contains( handler.PackageType ), packageService, !playingPinball,
                    ( p ) =>
                    {
                        OnPackageSelectionChanged( p );
                    } );
                control.ServerSelected += this.ServerSelected;

                controls.Add( handler.GetType( ), (handler, control) );
            }

            // initial dependency update
            this.controls.ForEach( c => OnPackageSelectionChanged( c.Key ) );
        }

        /// <summary>
        /// Offline, the chosen server row sets the version for everything, so the rows are rebuilt
        /// for it; the server package is read first because the rebuild discards that row, then it
        /// is restored on the new server row.
        /// </summary>
        private void ServerSelected( object sender, bool enabled )
        {
            if ( !this.isOnline )
            {
                var serverPackage = (sender as SingleComponentSelectorControl)?.SelectedPackage.Value;
                var version = GetOfflineSelectedVersion( );
                PopulateControls( this.packageService, this.packageVersionsOrNull, this.installedPackageTypes, version );
                this.componentsPanel.Controls.OfType<SingleComponentSelectorControl>( )
                    .FirstOrDefault( c => c.PackageType == PackageType.Server )?.SetPackage( serverPackage );
            }

            UpdateServiceComponent( enabled );
        }

        /// <summary>
        /// Matches rows by handler Name, and sets Enabled and Checked together so a disabled
        /// service row is never left checked.
        /// </summary>
        private void UpdateServiceComponent( bool enabled )
        {
            foreach ( KeyValuePair<Type, (IComponentHandler handler, SingleComponentSelectorControl control)> pair in this.controls )
            {
                if ( pair.Value.handler.Name == "service" )
                {
                    pair.Value.control.Enabled = enabled;
                    pair.Value.control.Checked = enabled;
                }
            }
        }

        /// <summary>
        /// Only rows whose handler lists the changed type as a dependency are re-evaluated.
        /// </summary>
        private void OnPackageSelectionChanged( Type package )
        {
            var dependants = this.controls.Where( c => c.Value.handler.Dependencies( ).Contains( package ) ).ToArray( );
            if ( !dependants.Any( ) )
            {
                return;
            }

            dependants.ForEach( d => this.EnableDependantComponents( d.Value.handler, d.Value.control ) );
        }

        /// <summary>
        /// Any one checked dependency enables the row. Example: a handler depending on A and B,
        /// with A checked and B unchecked, is enabled.
        /// </summary>
        private void EnableDependantComponents( IComponentHandler handler, SingleComponentSelectorControl control )
        {
            if (
                this.controls.Where( c => handler.Dependencies( ).Contains( c.Key ) ).Any( p => p.Value.control.Checked ) )
            {
                control.Enable( );
            }
            else
            {
                control.Disable( );
            }
        }

        /// <summary>
        /// Lazily evaluated, so it reflects the rows at enumeration time, not at call time.
        /// </summary>
        public IEnumerable<PackageType> SelectedPackageTypes( )
        {
            return this.componentsPanel.Controls.OfType<SingleComponentSelectorControl>( ).Where( c => c.Selected ).Select( c => c.PackageType );
        }

        public Dictionary<PackageType, IPackageWrapper> SelectedPackages( )
        {
            var result = new Dictionary<PackageType, IPackageWrapper>( );
            var selected = this.componentsPanel.Controls.OfType<SingleComponentSelectorControl>( ).Where( c => c.Selected );
            foreach ( var control in selected )
            {
                // Two selected rows with the same PackageType would make Add throw.
                result.Add( control.PackageType, control.GetPackage( ) );
            }
            return result;
        }

        /// <summary>
        /// Every row must pass both checks; isOnline is passed so each row can judge its package
        /// against the offline rules.
        /// </summary>
        public bool ValidatePackages( )
        {
            // in offline mode, server package is selected by default, and overrides certain others
            return this.componentsPanel.Controls.OfType<SingleComponentSelectorControl>( )
                .All( c => c.ValidatePackages( isOnline ) && c.ValidatePrerequisites( ) );
        }

        private void cbFlowVersion_SelectedValueChanged( object sender, EventArgs e )
        {
            // Assigned first because it may rebuild the rows; the version is then pushed to the
            // rows that exist afterwards, and only when online.
            selectedVersion.Value = (IPackageWrapper)cbFlowVersion.SelectedItem;

            var version = cbFlowVersion.SelectedItem as IPackageWrapper;
            if ( version != null && isOnline )
            {
                foreach ( var control in this.componentsPanel.Controls.OfType<SingleComponentSelectorControl>( ) )
                {
                    control.SetVersion( version.Version );
                }
            }
        }

        /// <summary>
        /// Releases designer components only on explicit disposal, then defers to the base class.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout: the version label and combo box along the top, and a "Components" group
        /// holding the column labels and the flow panel that PopulateControls fills.
        /// </summary>
        private void InitializeComponent( )
        {
            this.cbFlowVersion = new ComboBox( );
            this.groupBox1 = new GroupBox( );
            this.label1 = new Label( );
            this.componentsPanel = new FlowLayoutPanel( );
            this.label15 = new Label( );
            this.label14 = new Label( );
            this.groupBox1.SuspendLayout( );
            this.SuspendLayout( );
            // 
            // cbFlowVersion
            // 
            this.cbFlowVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFlowVersion.Font = new System.Drawing.Font( "Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.cbFlowVersion.FormattingEnabled = true;
            this.cbFlowVersion.Location = new System.Drawing.Point( 222, 7 );
            this.cbFlowVersion.Name = "cbFlowVersion";
            this.cbFlowVersion.Size = new System.Drawing.Size( 236, 21 );
            this.cbFlowVersion.TabIndex = 1;
            this.cbFlowVersion.SelectedValueChanged += new EventHandler( this.cbFlowVersion_SelectedValueChanged );
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add( this.label1 );
            this.groupBox1.Controls.Add( this.componentsPanel );
            this.groupBox1.Controls.Add( this.label15 );
            this.groupBox1.Location = new System.Drawing.Point( 4, 34 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 462, 166 );
            this.groupBox1.TabIndex = 54;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Components";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font( "Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.label1.Location = new System.Drawing.Point( 8, 16 );
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size( 39, 13 );
            this.label1.TabIndex = 58;
            this.label1.Text = "Name:";
            // 
            // componentsPanel
            // 
            this.componentsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.componentsPanel.Location = new System.Drawing.Point( 4, 32 );
            this.componentsPanel.Name = "componentsPanel";
            this.componentsPanel.Size = new System.Drawing.Size( 456, 128 );
            this.componentsPanel.TabIndex = 57;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font( "Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.label15.Location = new System.Drawing.Point( 201, 16 );
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size( 52, 13 );
            this.label15.TabIndex = 56;
            this.label15.Text = "Package:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font( "Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.label14.Location = new System.Drawing.Point( 7, 9 );
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size( 75, 13 );
            this.label14.TabIndex = 53;
            this.label14.Text = "Flow version:";
            // 
            // ComponentsSelectorControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add( this.cbFlowVersion );
            this.Controls.Add( this.groupBox1 );
            this.Controls.Add( this.label14 );
            this.Font = new System.Drawing.Font( "Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.Margin = new Padding( 2 );
            this.Name = "ComponentsSelectorControl";
            this.Size = new System.Drawing.Size( 471, 203 );
            this.groupBox1.ResumeLayout( false );
            this.groupBox1.PerformLayout( );
            this.ResumeLayout( false );
            this.PerformLayout( );
        }
    }
}
