using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.ApplicationPackage
{
	public class CrudApplicationPackageSource : IApplicationPackageSource, ITableDeclarant
	{
		public CrudApplicationPackageSource(ICrudStore store, ICrudStoreSerializer serializer)
		{
			Store = store;
			Serializer = serializer;
		}

		public ICrudStore Store { get; }
		private ICrudStoreSerializer Serializer { get; }

		/// <summary>
		/// Declares the three record tables this source reads and writes, so the store can set them
		/// up.
		/// </summary>
		public IEnumerable<TableDeclaration> DeclareTables()
		{
			yield return this.Declare<ApplicationPackageRecord>();
			yield return this.Declare<ApplicationPackageUserPropertiesRecord>();
			yield return this.Declare<ApplicationPackageUserRolesRecord>();
		}

		public ICrudStore Archive { get; }

		/// <summary>
		/// Returns an empty list, so none of the package tables has an archive counterpart.
		/// </summary>
		public IEnumerable<TableDeclaration> DeclareArchives()
		{
			return new List<TableDeclaration>();
		}

		public void InsertOrReplaceApplicationPackage(ServerApplicationPackage applicationPackage)
		{
            // The row is keyed by Identifier, so saving a package whose identifier already exists
            // replaces the whole stored package.
            OnApplicationPackages(packages => packages.InsertOrReplace(ApplicationPackageRecord.FromDomain(applicationPackage, Serializer)));
		}

        public void DeleteApplicationPackage(Guid applicationPackageIdentifier)
        {
            // Removes the package's user role rows first, then the package row itself.
            DeleteApplicationPackageRoles(applicationPackageIdentifier);
            OnApplicationPackages(packages => packages
                .When(p => p.Identifier).IsEqualTo(applicationPackageIdentifier)
                .Delete());
        }

        private void DeleteApplicationPackageRoles(Guid applicationPackageIdentifier)
		{
			OnApplicationPackageUserRoles(roles => roles
				.When(p => p.ApplicationPackageIdentifier).IsEqualTo(applicationPackageIdentifier)
				.Delete());
		}

		public ServerApplicationPackage GetApplicationPackageOrNull(Guid applicationPackageIdentifier)
		{
		    // Matches on the primary key, so at most one row can be found.
		    return FromApplicationPackages(packages => packages
		        .When(o => o.Identifier).IsEqualTo(applicationPackageIdentifier)
		        .ConvertSingle(ToDomain));
        }

		public List<ServerApplicationPackage> GetApplicationPackages()
		{
            // Deserializes every row's text columns into full package objects.
            return FromApplicationPackages(packages => packages.ConvertAll(ToDomain));
        }

		public void SaveApplicationPackagesUserProperties(List<ServerApplicationPackageUserProperties> packagesUserProperties)
		{
			// Upserts each item in its own store call, keyed by package and upper-cased login. An
			// empty list writes nothing and leaves other rows untouched.
			foreach (var userProperties in packagesUserProperties)
			{
                OnApplicationPackageUserProperties(properties => properties
				    .InsertOrReplace(ApplicationPackageUserPropertiesRecord.FromDomain(userProperties, Serializer)));
			}
		}

		public List<ServerApplicationPackageUserProperties> GetApplicationPackagesUserPropertiesByUser(string userLogin)
		{
            // Upper-cases the argument to match the stored key, so "alice" finds rows saved as
            // "Alice".
            return FromApplicationPackageUserProperties(properties => properties
                .When(p => p.UserLogin).IsEqualTo(userLogin.ToUpper())
                .ConvertAll(ToDomain));
        }

		public void SaveApplicationPackageUserRoles(List<ServerApplicationPackageUserRoles> packageUserRoles, string userLogin)
		{
			// Clears every existing role row for the login before inserting. An empty list
			// therefore leaves the user with no package roles at all.
			OnApplicationPackageUserRoles(roles => roles
                .When(r => r.UserLogin).IsEqualTo(userLogin.ToUpper()).Delete());
			// Each record is keyed by its own UserLogin, not the userLogin argument, so the clear
			// step only removes rows for the argument's login.
			foreach (var userRole in packageUserRoles)
			{
                OnApplicationPackageUserRoles(roles => roles
                    .InsertOrReplace(ApplicationPackageUserRolesRecord.FromDomain(userRole, Serializer)));
            }
        }

        public List<ServerApplicationPackageUserRoles> GetApplicationPackageUserRolesByUser(string userLogin)
        {
            return FromApplicationPackageUserRoles(roles => roles
                .When(o => o.UserLogin).IsEqualTo(userLogin.ToUpper())
                .ConvertAll(ToDomain));
        }

        /// <summary>
        /// Produces one folder view per package row, without deserializing any text column.
        /// </summary>
        public IEnumerable<SharedApplicationPackageFolder> GetApplicationPackageFolders()
		{
		    return FromApplicationPackages(packages => packages
		        .ConvertAll(ToDomainFolder));
        }

	    public Dictionary<Guid, ServerApplicationPackage> GetApplicationPackagesByFolderIds(List<Guid> folderIdentifiers)
	    {
	        // ToDictionary throws ArgumentException if two matched packages share a folder
	        // identifier. Folder identifiers that match no package are simply absent from the
	        // result.
	        return FromApplicationPackages(packages => packages
	                .When(p => p.FolderIdentifier).IsEqualToAny(folderIdentifiers)
	                .ConvertAll(ToDomain))
            .ToDictionary(p => p.FolderIdentifier, p => p);
	    }

	    public SharedApplicationPackageFolder GetApplicationPackageFolderByFolderId(SharedFlowServerFolder flowServerFolders)
	    {
	        // Only the folder's Identifier is used, and a null folder throws
	        // NullReferenceException.
	        return FromApplicationPackages(packages => packages
	            .When(p => p.FolderIdentifier).IsEqualTo(flowServerFolders.Identifier)
	            .ConvertSingle(ToDomainFolder));
	    }

	    public SharedApplicationPackageFolder GetApplicationPackageFolderByApplicationPackageId(Guid appPackId)
	    {
	        return FromApplicationPackages(packages => packages
	            .When(p => p.Identifier).IsEqualTo(appPackId)
	            .ConvertSingle(ToDomainFolder));
	    }

        private ServerApplicationPackage ToDomain(ApplicationPackageRecord record)
		{
			return record.ToDomain(Serializer);
		}
        private SharedApplicationPackageFolder ToDomainFolder(ApplicationPackageRecord record)
		{
			return record.ToDomain();
		}

		private ServerApplicationPackageUserProperties ToDomain(ApplicationPackageUserPropertiesRecord record)
		{
			return record.ToDomain(Serializer);
		}

		private ServerApplicationPackageUserRoles ToDomain(ApplicationPackageUserRolesRecord record)
		{
			return record.ToDomain(Serializer);
		}

        /// <summary>
        /// The On wrappers fix the record type for Store.On and run an action that returns nothing.
        /// The From wrappers below do the same for Store.From and return the function's result.
        /// </summary>
        private void OnApplicationPackages(Action<CrudTable<ApplicationPackageRecord>> action)
		{
			Store.On(action);
		}

		private void OnApplicationPackageUserProperties(Action<CrudTable<ApplicationPackageUserPropertiesRecord>> action)
		{
			Store.On(action);
		}

		private void OnApplicationPackageUserRoles(Action<CrudTable<ApplicationPackageUserRolesRecord>> action)
		{
			Store.On(action);
		}

		private T FromApplicationPackages<T>(Func<CrudTable<ApplicationPackageRecord>, T> func)
		{
			return Store.From(func);
		}

		private T FromApplicationPackageUserProperties<T>(Func<CrudTable<ApplicationPackageUserPropertiesRecord>, T> func)
		{
			return Store.From(func);
		}

		private T FromApplicationPackageUserRoles<T>(Func<CrudTable<ApplicationPackageUserRolesRecord>, T> func)
		{
			return Store.From(func);
		}
	}
}
