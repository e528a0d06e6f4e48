/*
 * Registers AutoMapper maps on the static Mapper between the plugin's view models and the portal's
 * query DTOs, so RegistersMappings must run before these types are mapped. Request models map onto
 * DTOs by matching member names. Result DTOs map back with Headers renamed to Header, and
 * GroupCode, GroupValue and Rows renamed to field, value and items.
 */
using AutoMapper;
using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.PortletPlugin.Table.Models;

namespace ElbeRix.Portal.PortletPlugin.Table
{
    public class PluginMappings
    {
        public static void RegistersMappings()
        {
            MapViewModelsToDtos();
            MapDtosToViewModels();
        }

        private static void MapViewModelsToDtos()
        {
            Mapper.CreateMap<SortPredicateModel, SortPredicateDto>();

            Mapper.CreateMap<SearchPredicateModel, SearchPredicateDto>();

            Mapper.CreateMap<GroupPredicateModel, GroupPredicateDto>();

            Mapper.CreateMap<TableModel, QueryExecutionDto>();

            Mapper.CreateMap<TableModel, PaginableQueryExecutionDto>();
        }

        private static void MapDtosToViewModels()
        {
            Mapper.CreateMap<HeaderDto, HeaderViewModel>();

            // Rows is ignored, so a mapped ResultViewModel keeps the empty list from its
            // constructor.
            Mapper.CreateMap<PaginableQueryExecutionResultDto, ResultViewModel>()
                .ForMember(x => x.Rows, opt => { opt.Ignore(); })
                .ForMember(e => e.Header, opt => { opt.MapFrom(src => src.Headers); });

            Mapper.CreateMap<GroupDto, GroupViewModel>()
                .ForMember(e => e.field, opt => { opt.MapFrom(src => src.GroupCode); })
                .ForMember(e => e.value, opt => { opt.MapFrom(src => src.GroupValue); })
                .ForMember(e => e.items, opt => { opt.MapFrom(src => src.Rows); });
        }
    }
}
