/*
 * Two-way mapper: ShouldMapFrom and ShouldMapTo tell whether it applies, MapFrom creates a T2 and
 * MapTo fills a T1.
 */
using JetBrains.Annotations;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers
{
    public interface IMapper<in T1, T2>
    {
        [UsedImplicitly]
        bool ShouldMapFrom(T1 from);

        [UsedImplicitly]
        bool ShouldMapTo(T2 to);

        T2 MapFrom(T1 from);

        void MapTo(T2 from, T1 to);
    }
}
