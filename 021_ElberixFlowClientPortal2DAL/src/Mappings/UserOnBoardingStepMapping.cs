/*
 * Maps UserOnboardingStep to the UserOnBoardingStep table, with a read-write cache, a unique Id,
 * and LastStep and Username columns on default settings.
 */
using FluentNHibernate.Mapping;
using Elberix.Flow.Client.Portal2.DAL.Entities;
namespace Elberix.Flow.Client.Portal2.DAL.Mappings
{
    public class UserOnBoardingStepMapping : ClassMap<UserOnboardingStep>
    {
        public UserOnBoardingStepMapping()
        {
            this.Cache.ReadWrite();

            this.Table("UserOnBoardingStep");
            Id(x => x.Id).Unique();

            Map(x => x.LastStep);
            Map(x => x.Username);
        }
    }
}
