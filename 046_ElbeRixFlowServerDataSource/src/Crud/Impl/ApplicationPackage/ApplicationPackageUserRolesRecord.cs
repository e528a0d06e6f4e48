/*
 * Stores one user's role trees for one application package as a DBApplicationPackageUserRoles row,
 * with the roles serialized into a single text column.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.ApplicationPackage
{
	[Table("DBApplicationPackageUserRoles")]
	public class ApplicationPackageUserRolesRecord
	{
		/// <summary>
		/// The key is the pair of package identifier and login, so a second save for the same pair
		/// replaces the earlier row.
		/// </summary>
		[PrimaryKey] public Guid ApplicationPackageIdentifier { get; set; }

		[PrimaryKey] public string UserLogin { get; set; }

		public string UserRolesJson { get; set; }

		public ServerApplicationPackageUserRoles ToDomain(ICrudStoreSerializer serializer)
		{
			return new ServerApplicationPackageUserRoles
			{
				ApplicationPackageIdentifier = ApplicationPackageIdentifier,
				UserLogin = UserLogin,
				UserRoles = serializer.Deserialize<List<SharedRoleTree>>(UserRolesJson)
			};
		}

		/// <summary>
		/// Upper-cases the login, so "bob" is stored as "BOB", the same form the source's delete
		/// and lookup by login use. A null UserLogin throws NullReferenceException.
		/// </summary>
		public static ApplicationPackageUserRolesRecord FromDomain(ServerApplicationPackageUserRoles packageUserRoles, ICrudStoreSerializer serializer)
		{
			return new ApplicationPackageUserRolesRecord
			{
				ApplicationPackageIdentifier = packageUserRoles.ApplicationPackageIdentifier,
				UserLogin = packageUserRoles.UserLogin.ToUpper(),
				UserRolesJson = serializer.Serialize( packageUserRoles.UserRoles)
			};
		}
	}
}
