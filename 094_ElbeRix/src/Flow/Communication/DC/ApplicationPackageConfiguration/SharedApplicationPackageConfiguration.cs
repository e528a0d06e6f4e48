/*
 * Plain data container describing an application package: its identity and folder, a multilanguage
 * title, connector name mappings, custom properties, role groups, portal state and tabs, and
 * metadata. It has no behaviour beyond field-backed properties. The constructor only makes sure
 * the collections and the metadata object exist, so callers can add to them straight away.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
	public class SharedApplicationPackageConfiguration
	{
		public SharedApplicationPackageConfiguration()
		{
			// The four lists and MetaData start non-null and empty, but Title and PortaleState are
			// left null, so readers must check those two before use.
			this.ConnectorConfigurations= new List<SharedApplicationPackageConnector>();
			this.Properties=new List<SharedCustomProperty>();
			this.RoleGroups = new List<SharedRoleTree>();
			// The parameterless metadata constructor gives an empty ApplicationMetaData
			// dictionary, not the pre-filled set of keys from the other constructor.
			this.MetaData = new SharedApplicationPackageMetaData();
			this.PortalTabs = new List<TabBaseViewModel>();
		}

		#region public Guid Identifier { get; set; }
		private Guid topLevelIdentifier;
		public Guid Identifier
		{
			get { return topLevelIdentifier; }
			set { topLevelIdentifier = value; }
		}
		#endregion
		#region public string Name { get; set; }
		private string topLevelName;
		public string Name
		{
			get { return topLevelName; }
			set { topLevelName = value; }
		}
		#endregion
		#region public Guid FolderIdentifier { get; set; }
		private Guid folderIdentifier;
		public Guid FolderIdentifier
		{
			get { return folderIdentifier; }
			set { folderIdentifier = value; }
		}
		#endregion
		#region public SharedMultilanguageString Title { get; set; }
		private SharedMultilanguageString title;
		public SharedMultilanguageString Title
		{
			get { return title; }
			set { title = value; }
		}
		#endregion
		#region public List<SharedApplicationPackageConnector> ConnectorConfigurations { get; set; }
		/// <summary>
		/// Setters accept any value including null, so the non-null state set up by the constructor
		/// holds only until a caller replaces a list.
		/// </summary>
		private List<SharedApplicationPackageConnector> connectorConfigurations;
		public List<SharedApplicationPackageConnector> ConnectorConfigurations
		{
			get { return connectorConfigurations; }
			set { connectorConfigurations = value; }
		}
		#endregion
		#region public List<SharedCustomProperty> Properties { get; set; }
		private List<SharedCustomProperty> properties;
		public List<SharedCustomProperty> Properties
		{
			get { return properties; }
			set { properties = value; }
		}
		#endregion
		#region public List<SharedRoleTree> RoleGroups { get; set; }
		private List<SharedRoleTree> roleGroups;
		public List<SharedRoleTree> RoleGroups
		{
			get { return roleGroups; }
			set { roleGroups = value; }
		}
		#endregion
		#region public SharedApplicationPackagePortalState PortaleState { get; set; }
		private SharedApplicationPackagePortalState portaleState;
		public SharedApplicationPackagePortalState PortaleState
		{
			get { return portaleState; }
			set { portaleState = value; }
		}
		#endregion
		#region public List<TabBaseViewModel> PortalTabs { get; set; }
		private List<TabBaseViewModel> portalTabs;
		public List<TabBaseViewModel> PortalTabs
		{
			get { return portalTabs; }
			set { portalTabs = value; }
		}
		#endregion
		#region public SharedApplicationPackageMetaData MetaData { get; set; }
		private SharedApplicationPackageMetaData metaData;
		public SharedApplicationPackageMetaData MetaData
		{
			get { return metaData; }
			set { metaData = value; }
		}
		#endregion
	}
}
