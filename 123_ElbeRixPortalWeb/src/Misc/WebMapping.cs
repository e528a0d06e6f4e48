/*
 * Registers AutoMapper type maps in the static Mapper configuration; RegistersMappings must run
 * before any Mapper.Map call between these types. Most maps rely on AutoMapper matching members by
 * name, so renaming a property on one side changes what is copied unless a ForMember rule is
 * added. The two directions are declared separately and are not symmetric: some types only map
 * from DTO to view model and others only back.
 */
using AutoMapper;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.Access;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.GlobalVariable;
using ElbeRix.Portal.DTO.Lov;
using ElbeRix.Portal.DTO.Translation;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Models.Commanding;
using ElbeRix.Portal.Web.Models.GlobalVariable;
using ElbeRix.Portal.Web.Models.Lov;
using ElbeRix.Portal.Web.Models.Translations;
using HeaderViewModel = ElbeRix.Flow.Communication.DC.Portal.Models.HeaderViewModel;
using GroupViewModel = ElbeRix.Flow.Communication.DC.Portal.Models.GroupViewModel;

namespace ElbeRix.Portal.Web.Misc
{
    /// <summary>
    /// A helper class to register Automapper mappings for communication between Views and Controllers.
    /// </summary>
    public class WebMapping
    {
        /// <summary>
        /// Register Mapping.
        /// </summary>
        public static void RegistersMappings()
        {
            // Each group registers type pairs not registered by the others.
            MapDTOsToViewModels();
            MapViewModelsToDTOs();
            MapDtosToQueryViewModels();
        }

        #region Private methods

        /// <summary>
        /// Maps DTOs to view models; nested members such as tabs inside a portal are copied through
        /// the maps registered for their own types, so a nested type needs its own pair here.
        /// </summary>
        private static void MapDTOsToViewModels()
        {
            // Connectors
            Mapper.CreateMap<ConnectorBaseDto, ConnectorViewModel>();

            // Portlets
            Mapper.CreateMap<PortletPropertyDto, PortletPropertyViewModel>();
            Mapper.CreateMap<PortalPropertyDto, PortalPropertyViewModel>();

            // Plugins
            Mapper.CreateMap<PluginBaseDto, PluginBaseViewModel>();

            // PortletCommand
            Mapper.CreateMap<PortletCommandDto, PortletCommandViewModel>();

            // Command
            Mapper.CreateMap<CommandDto, CommandViewModel>();

            // PortletSender
            Mapper.CreateMap<PortletSenderDto, PortletSenderViewModel>();

            // PortletContainer
            Mapper.CreateMap<PortletContainerDto, PortletContainerViewModel>();

            // Portlet
            Mapper.CreateMap<PortletDto, PortletViewModel>();

            // Section
            Mapper.CreateMap<SectionDto, SectionViewModel>();

            // Tab
            Mapper.CreateMap<TabDto, TabViewModel>();
            // One source type may feed several targets: TabDto maps to TabViewModel,
            // TabBaseViewModel and TabViewerViewModel, and Mapper.Map picks the map by the
            // requested destination type.
            Mapper.CreateMap<TabDto, TabBaseViewModel>();
            Mapper.CreateMap<TabBaseDto, TabBaseViewModel>();
            Mapper.CreateMap<TabBaseDto, TabViewModel>();

            // Portal
            Mapper.CreateMap<PortalDto, PortalViewModel>();
            Mapper.CreateMap<PortalBaseDto, PortalViewModel>();

            // FlowGroupTab
            Mapper.CreateMap<FlowGroupTabDto, FlowGroupTabViewModel>();

            // Viewers
            Mapper.CreateMap<PortletContainerDto, PortletContainerViewerViewModel>();
            // The viewer variants map from the same DTOs as the models above, each with its own
            // map.
            Mapper.CreateMap<PortletDto, PortletViewerViewModel>();
            Mapper.CreateMap<PortletBaseDto, PortletBaseViewModel>();
            Mapper.CreateMap<SectionDto, SectionViewerViewModel>();
            Mapper.CreateMap<TabDto, TabViewerViewModel>();
            Mapper.CreateMap<TabBaseDto, TabViewerViewModel>();
            Mapper.CreateMap<PortalBaseDto, PortalViewerViewModel>();

            // Query
            Mapper.CreateMap<QueryDto, QueryViewModel>();
            Mapper.CreateMap<QueryDto, QueryViewerViewModel>();

            // Workflow
            Mapper.CreateMap<WorkflowDto, WorkflowViewModel>();

            // Lov
            Mapper.CreateMap<LovDto, LovViewModel>();
            Mapper.CreateMap<LovResultDto, LovResultViewModel>();

            // GlobalVariable
            Mapper.CreateMap<GlobalVariableDto, GlobalVariableViewModel>();
            Mapper.CreateMap<GlobalVariableResultDto, GlobalVariableResultViewModel>();

            // LovQuery
            Mapper.CreateMap<LovQueryResultDto, LovQueryResultViewModel>();

            // Translation
            Mapper.CreateMap<TranslationDto, TranslationViewModel>();
            Mapper.CreateMap<TranslationValueDto, TranslationValueViewModel>();
        }

        /// <summary>
        /// Maps view models back to DTOs; not every forward map has a reverse, e.g.
        /// ConnectorBaseDto, PluginBaseDto and TranslationDto map only one way, so mapping their
        /// view models back would fail for lack of a map.
        /// </summary>
        private static void MapViewModelsToDTOs()
        {
            // Portlets
            Mapper.CreateMap<PortletPropertyViewModel, PortletPropertyDto>();
            Mapper.CreateMap<PortalPropertyViewModel, PortalPropertyDto>();

            // PortletCommand
            Mapper.CreateMap<PortletCommandViewModel, PortletCommandDto>();

            // PortletSender
            Mapper.CreateMap<PortletSenderViewModel, PortletSenderDto>();

            // PortletContainer
            Mapper.CreateMap<PortletContainerViewModel, PortletContainerDto>();

            // Portlet
            Mapper.CreateMap<PortletViewModel, PortletDto>();
            // PortletBaseViewModel gets its reverse map here while its forward map sits with the
            // viewers.
            Mapper.CreateMap<PortletBaseViewModel, PortletBaseDto>();

            // Section
            Mapper.CreateMap<SectionViewModel, SectionDto>();

            // Tab
            Mapper.CreateMap<TabViewModel, TabDto>();

            // Portal
            Mapper.CreateMap<PortalViewModel, PortalDto>();

            // Pagination
            Mapper.CreateMap<PaginationViewModel, PaginationDto>();

            // Order
            Mapper.CreateMap<OrderViewModel, OrderDto>();

            // Query
            Mapper.CreateMap<QueryViewModel, QueryDto>();

            // Workflow
            Mapper.CreateMap<WorkflowViewModel, WorkflowDto>();

            // Lov
            Mapper.CreateMap<LovViewModel, LovDto>();

            // GlobalVariable
            Mapper.CreateMap<GlobalVariableViewModel, GlobalVariableDto>();

            // LovQuery
            Mapper.CreateMap<LovQueryViewModel, LovQueryDto>();
        }

        /// <summary>
        /// Maps query result DTOs to the Flow communication header and group models, which the
        /// using aliases select.
        /// </summary>
        private static void MapDtosToQueryViewModels()
        {
            // QueryDtos to QueryViewModels
            {
                Mapper.CreateMap<HeaderDto, HeaderViewModel>();

                // GroupViewModel's lowercase members do not match the DTO names by convention, so
                // each is mapped explicitly: GroupCode to field, GroupValue to value and Rows to
                // items.
                Mapper.CreateMap<GroupDto, GroupViewModel>()
                    .ForMember(e => e.field, opt => opt.MapFrom(src => src.GroupCode))
                    .ForMember(e => e.value, opt => opt.MapFrom(src => src.GroupValue))
                    .ForMember(e => e.items, opt => opt.MapFrom(src => src.Rows));
            }
        }

        #endregion
    }
}
