/*
 * Stores shared menu configurations as rows of one CRUD-store table and converts between those
 * rows and the shared domain objects. Each public operation passes a lambda over the menu table to
 * the private From helper for reads or the On helper for writes, and both helpers fix the record
 * type before calling the store. Scalar fields are copied across directly. Title, RoleNames,
 * RootItems and Categories are stored as strings made by the injected serializer, so reads need a
 * serializer that understands what was written.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.MenuConfiguration;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.MenuConfiguration
{
	public class CrudMenuConfigurationSource : IMenuConfigurationSource, ITableDeclarant
	{
		public CrudMenuConfigurationSource(ICrudStore store, ICrudStoreSerializer serializer)
		{
			this.Store = store;
			this.Serializer = serializer;
		}

		public ICrudStore Store
		{
			get;
		}

		private ICrudStoreSerializer Serializer
		{
			get;
		}

		public IEnumerable<ElbeRix.Flow.Server.DataSource.Crud.TableDeclaration> DeclareTables()
		{
			yield return this.Declare<MenuConfigurationRecord>();
		}

		public ICrudStore Archive
		{
			get;
		}

		/// <summary>
		/// No archive tables are declared for menu configurations, so this always returns an empty
		/// list.
		/// </summary>
		public IEnumerable<ElbeRix.Flow.Server.DataSource.Crud.TableDeclaration> DeclareArchives()
		{
			return new List<TableDeclaration>();
		}


		/// <summary>
		/// Rows are matched by Identifier alone, and every other field of the passed configuration
		/// is ignored.
		/// </summary>
		public void DeleteFlowMenuConfiguration(ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration sharedFlowMenuConfiguration)
		{
			this.On(menu => menu.When(m => m.Identifier).IsEqualTo(sharedFlowMenuConfiguration.Identifier).Delete());
		}

		/// <summary>
		/// The filter is on the primary key, so at most one row can match, and that row is
		/// converted with this source's serializer.
		/// </summary>
		public ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration GetFlowMenuConfiguration(Guid sharedFlowMenuConfigurationIdentifier)
		{
			return this.From<ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration>(menus => menus.When(m => m.Identifier).IsEqualTo(sharedFlowMenuConfigurationIdentifier).ConvertSingle(menu => menu.ToDomain(this.Serializer)));
		}

		public System.Collections.Generic.List<ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration> GetFlowMenuConfigurations()
		{
			return this.From<System.Collections.Generic.List<ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration>>(menus => menus.ConvertAll(this.ToDomain));
		}

		/// <summary>
		/// Builds a record from the domain object and hands it to InsertOrReplace, which is keyed
		/// on the Identifier primary key.
		/// </summary>
		public void InsertOrReplaceFlowMenuConfiguration(ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration sharedFlowMenuConfiguration)
		{
			this.On(menus => menus.InsertOrReplace(MenuConfigurationRecord.FromDomain(sharedFlowMenuConfiguration, this.Serializer)));
		}

		/// <summary>
		/// Fixes the record type, so callers only supply a query over the menu table and get its
		/// result back.
		/// </summary>
		private T From<T>(Func<CrudTable<MenuConfigurationRecord>, T> func)
		{
			return this.Store.From<MenuConfigurationRecord, T>(func);
		}

		/// <summary>
		/// The counterpart of From for operations that change the table and return nothing.
		/// </summary>
		private void On(Action<CrudTable<MenuConfigurationRecord>> action)
		{
			this.Store.On<MenuConfigurationRecord>(action);
		}

		/// <summary>
		/// An instance wrapper, so the conversion can be passed to ConvertAll as a method group
		/// with the serializer already bound.
		/// </summary>
		private ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration ToDomain(MenuConfigurationRecord record)
		{
			return record.ToDomain(this.Serializer);
		}
	}

	/// <summary>
	/// The row shape for the menu table. The four string columns hold serialized text, not plain
	/// values.
	/// </summary>
	[Table("DBFlowMenuConfiguration")]
	public class MenuConfigurationRecord
	{
		[PrimaryKey]
		public Guid Identifier
		{
			get;
			set;
		}

		public String Name
		{
			get;
			set;
		}

		public Guid FolderIdentifier
		{
			get;
			set;
		}

		public String Title
		{
			get;
			set;
		}

		public String RoleNames
		{
			get;
			set;
		}

		public int Priority
		{
			get;
			set;
		}

		public String RootItems
		{
			get;
			set;
		}

		public String Categories
		{
			get;
			set;
		}

		public bool DontShowInPortal
		{
			get;
			set;
		}

		public bool DontShowInClient
		{
			get;
			set;
		}

		public Guid ApplicationPackageId
		{
			get;
			set;
		}

		/// <summary>
		/// Title and RoleNames go to the serializer even when they are null, but a null RootItems
		/// or Categories column becomes an empty list instead of being deserialized.
		/// </summary>
		public ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration ToDomain(ICrudStoreSerializer serializer)
		{
			return new ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration
			{
				Identifier = this.Identifier,
				Name = this.Name,
				FolderIdentifier = this.FolderIdentifier,
				Priority = this.Priority,
				Title = serializer.Deserialize<ElbeRix.Flow.Communication.DC.SharedMultilanguageString>(Title),
				RoleNames = serializer.Deserialize<List<string>>(RoleNames),

				RootItems = RootItems != null ? serializer.Deserialize<List<ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedDesignerMenuItem>>(RootItems) : new List<ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedDesignerMenuItem>(),
				Categories = Categories != null ? serializer.Deserialize<List<ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuCategory>>(Categories) : new List<ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuCategory>(),

				ApplicationPackageId = this.ApplicationPackageId,
				DontShowInPortal = this.DontShowInPortal,
				DontShowInClient = this.DontShowInClient
			};
		}

		public static MenuConfigurationRecord FromDomain(ElbeRix.Flow.Communication.DC.MenuConfiguration.SharedFlowMenuConfiguration sharedFlowMenuConfiguration, ICrudStoreSerializer serializer)
		{
			return new MenuConfigurationRecord
			{
				Identifier = sharedFlowMenuConfiguration.Identifier,
				Name = sharedFlowMenuConfiguration.Name,
				Priority = sharedFlowMenuConfiguration.Priority,
				FolderIdentifier = sharedFlowMenuConfiguration.FolderIdentifier,
				Title = serializer.Serialize(sharedFlowMenuConfiguration.Title),
				RoleNames = serializer.Serialize(sharedFlowMenuConfiguration.RoleNames),
				RootItems = serializer.Serialize(sharedFlowMenuConfiguration.RootItems),
				Categories = serializer.Serialize(sharedFlowMenuConfiguration.Categories),
				ApplicationPackageId = sharedFlowMenuConfiguration.ApplicationPackageId,


				DontShowInPortal = sharedFlowMenuConfiguration.DontShowInPortal,
				DontShowInClient = sharedFlowMenuConfiguration.DontShowInClient
			};
		}
	}
}
