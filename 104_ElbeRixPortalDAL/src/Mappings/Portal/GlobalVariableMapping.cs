/*
 * Maps GlobalVariable with read-write second-level caching, a unique id and a required Code of up
 * to 256 characters.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using System;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
	public class GlobalVariableMapping : ClassMap<GlobalVariable>
	{
		public GlobalVariableMapping()
		{
			this.Cache.ReadWrite();
			
			Id(x => x.Id).Unique();
			Map(x => x.Code).Length(256).Not.Nullable();
		}
	}
}
