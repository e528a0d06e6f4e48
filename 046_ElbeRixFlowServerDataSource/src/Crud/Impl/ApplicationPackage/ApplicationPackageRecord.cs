using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.ApplicationPackage
{
	[Table("DBApplicationPackage")]
	public class ApplicationPackageRecord
	{
		[PrimaryKey] public Guid Identifier { get; set; }

		public string Name { get; set; }

		public Guid FolderIdentifier { get; set; }

		/// <summary>
		/// The JSON columns are produced and read only by the ICrudStoreSerializer passed in, so
		/// both directions must use a compatible serializer.
		/// </summary>
		public string RoleGroupsJson { get; set; }

		public string PropertiesJson { get; set; }

		public string PortalTabsCodesJson { get; set; }

		/// <summary>
		/// MetaData and Connectors hold serialized text too, even though their names lack the Json
		/// suffix.
		/// </summary>
		public string MetaData { get; set; }

		public string Connectors { get; set; }

		public bool Locked { get; set; }

		public string HashedKey { get; set; }

		public string UserEncryptedLockKey { get; set; }

		public string MasterEncryptedLockKey { get; set; }

		/// <summary>
		/// Deserializes each of the five text columns into its typed list or object. The
		/// serializer's handling of null or empty column text decides what those members become.
		/// </summary>
		public ServerApplicationPackage ToDomain(ICrudStoreSerializer serializer)
		{
			return new ServerApplicationPackage
			{
				Identifier = Identifier,
				Name = Name,
				FolderIdentifier = FolderIdentifier,
				RoleGroups = serializer.Deserialize<List<Communication.DC.Administration.SharedRoleTree>>(RoleGroupsJson),
				Properties = serializer.Deserialize<List<Communication.DC.Administration.SharedCustomProperty>>(PropertiesJson),
				MetaData = serializer.Deserialize<Communication.DC.ApplicationPackageConfiguration.SharedApplicationPackageMetaData>(MetaData),
				PortalTabsCodes = serializer.Deserialize<List<Guid>>(PortalTabsCodesJson),
				ConnectorConfigurations = serializer.Deserialize<List<Communication.DC.ApplicationPackageConfiguration.SharedApplicationPackageConnector>>(Connectors),
				Locked = Locked,
				HashedKey = HashedKey,
				UserEncryptedLockKey = UserEncryptedLockKey,
				MasterEncryptedLockKey = MasterEncryptedLockKey
			};
		}

		/// <summary>
		/// Needs no serializer. The folder view is built from the folder identifier, lock flag,
		/// package identifier and hashed key, and its second and third constructor arguments are
		/// fixed to null and Guid.Empty.
		/// </summary>
		public SharedApplicationPackageFolder ToDomain()
		{
			return new SharedApplicationPackageFolder(
				FolderIdentifier
				, null
				, Guid.Empty
				, Locked
				, Identifier
				, HashedKey
			);
		}

		public static ApplicationPackageRecord FromDomain(ServerApplicationPackage serverApplicationPackage, ICrudStoreSerializer serializer)
		{
			return new ApplicationPackageRecord()
			{
				Identifier = serverApplicationPackage.Identifier,
				Name = serverApplicationPackage.Name,
				FolderIdentifier = serverApplicationPackage.FolderIdentifier,
				RoleGroupsJson = serializer.Serialize(serverApplicationPackage.RoleGroups),
				PropertiesJson = serializer.Serialize(serverApplicationPackage.Properties),
				MetaData = serializer.Serialize(serverApplicationPackage.MetaData),
				PortalTabsCodesJson = serializer.Serialize(serverApplicationPackage.PortalTabsCodes),
				Connectors = serializer.Serialize(serverApplicationPackage.ConnectorConfigurations),
				Locked = serverApplicationPackage.Locked,
				HashedKey = serverApplicationPackage.HashedKey,
				UserEncryptedLockKey = serverApplicationPackage.UserEncryptedLockKey,
				MasterEncryptedLockKey = serverApplicationPackage.MasterEncryptedLockKey
			};
		}
	}
}
