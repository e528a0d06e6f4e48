/*
 * Stores one user's custom property values for one application package as a
 * DBApplicationPackageUserProperties row, with the values serialized into a single text column.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.ApplicationPackage
{
	[Table("DBApplicationPackageUserProperties")]
	public class ApplicationPackageUserPropertiesRecord
	{
		/// <summary>
		/// The key is the pair of package identifier and login, so each user has at most one
		/// properties row per package.
		/// </summary>
		[PrimaryKey] public Guid ApplicationPackageIdentifier { get; set; }

		[PrimaryKey] public string UserLogin { get; set; }

		public string UserPropertiesJson { get; set; }

		/// <summary>
		/// Returns the login in the upper-case form it was stored in, not the casing the caller
		/// originally supplied.
		/// </summary>
		public ServerApplicationPackageUserProperties ToDomain(ICrudStoreSerializer serializer)
		{
			return new ServerApplicationPackageUserProperties
			{
				ApplicationPackageIdentifier = ApplicationPackageIdentifier,
				UserLogin = UserLogin,
				UserProperties = serializer.Deserialize<List<SharedCustomUserProperty>>(UserPropertiesJson)
			};
		}

		/// <summary>
		/// Upper-casing the login makes "alice" and "Alice" map to the same key, which matches the
		/// upper-cased lookup in CrudApplicationPackageSource. A null UserLogin throws
		/// NullReferenceException.
		/// </summary>
		public static ApplicationPackageUserPropertiesRecord FromDomain(ServerApplicationPackageUserProperties packageUserProperties, ICrudStoreSerializer serializer)
		{
			return new ApplicationPackageUserPropertiesRecord
			{
				ApplicationPackageIdentifier = packageUserProperties.ApplicationPackageIdentifier,
				UserLogin = packageUserProperties.UserLogin.ToUpper(),
				UserPropertiesJson = serializer.Serialize(packageUserProperties.UserProperties)
			};
		}
	}
}
