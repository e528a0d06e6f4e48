using System;

namespace Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration
{
	/// <summary>
	/// Maps a Guid? as a string to the database; NULL stays null.
	/// </summary>
	public class StringBackedGuidNullableUserType : StringBackedGuidUserType
	{
		public override Type ReturnedType
		{
			get { return typeof(Guid?); }
		}
	}
}
