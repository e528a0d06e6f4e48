/*
 * Registers the process-wide AutoMapper type maps for the portal services: entities to DTOs, DTOs
 * back to entities, export DTOs to and from working DTOs, and DTOs to view models.
 * RegistersMappings is the single entry point. It must run before any Mapper.Map call for these
 * pairs, because the maps live in AutoMapper's static configuration. Most pairs rely on AutoMapper
 * matching properties by name, and only a few members are renamed, derived or ignored explicitly.
 */
using AutoMapper;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.Access;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.GlobalVariable;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.DTO.Lov;
using ElbeRix.Portal.DTO.Translation;

namespace ElbeRix.Portal.Services
{
    public class ServiceMapping
    {
        /// <summary>
        /// Runs the four registration groups in turn; everything is written to the static Mapper
        /// configuration, so one call configures every caller in the process.
        /// </summary>
        public static void RegistersMappings()
        {
            MapEntitiesToDTOs();
            MapDTOsToEntities();
            MapDTOsToDTOs();
            MapDtosToViewModels();
        }

        /// <summary>
        /// Result and header DTOs map onto view models by member name; only grouping needs explicit
        /// renames.
        /// </summary>
        private static void MapDtosToViewModels()
        {
            Mapper.CreateMap<HeaderDto, HeaderViewModel>();
            Mapper.CreateMap<DataSourceExecutionResultDto, ResultViewModel>();
            Mapper.CreateMap<HeaderDto, HeaderViewModel>();
            Mapper.CreateMap<PaginableDataSourceExecutionResultDto, ResultViewModel>();
            // GroupViewModel has lowercase members field, value and items that no DTO member
            // matches by name, so they are pointed at GroupCode, GroupValue and Rows; the Rows
            // elements are converted with whatever map exists for their element type.
            Mapper.CreateMap<GroupDto, GroupViewModel>()
                .ForMember(e => e.field, opt => opt.MapFrom(src => src.GroupCode))
                .ForMember(e => e.value, opt => opt.MapFrom(src => src.GroupValue))
                .ForMember(e => e.items, opt => opt.MapFrom(src => src.Rows));
        }

        /// <summary>
        /// LovDto, QueryDto and WorkflowDto go out to export shapes, and the whole portal tree,
        /// from portal down to portlet properties, commands and senders, comes back from export
        /// shapes on import.
        /// </summary>
        private static void MapDTOsToDTOs()
        {
            Mapper.CreateMap<LovDto, LovExportDto>();
            Mapper.CreateMap<QueryDto, QueryExportDto>();
            Mapper.CreateMap<WorkflowDto, WorkflowExportDto>();

            Mapper.CreateMap<TabExportDto, TabDto>();
            Mapper.CreateMap<SectionExportDto, SectionDto>();
            Mapper.CreateMap<PortletContainerExportDto, PortletContainerDto>();
            Mapper.CreateMap<PortletExportDto, PortletDto>();
            Mapper.CreateMap<PortletPropertyExportDto, PortletPropertyDto>();
            Mapper.CreateMap<WorkflowExportDto, WorkflowDto>();
            Mapper.CreateMap<LovExportDto, LovDto>();
            Mapper.CreateMap<QueryExportDto, QueryDto>();
            Mapper.CreateMap<PortletCommandExportDto, PortletCommandDto>();
            Mapper.CreateMap<PortletSenderExportDto, PortletSenderDto>();
            Mapper.CreateMap<PortalExportDto, PortalDto>();
            Mapper.CreateMap<PortalPropertyExportDto, PortalPropertyDto>();
        }

        private static void MapEntitiesToDTOs()
        {
            Mapper.CreateMap<PortalProperty, PortalPropertyDto>();
            Mapper.CreateMap<PortletProperty, PortletPropertyDto>();

            Mapper.CreateMap<Plugin, PluginBaseDto>();
            Mapper.CreateMap<PortletCommand, PortletCommandDto>();
            Mapper.CreateMap<PortletSender, PortletSenderDto>();
            Mapper.CreateMap<PortletContainer, PortletContainerDto>();

            // The entity holds these keys only through navigation, so TabId is read by walking
            // PortletContainer to its Section to its Tab, and PortletContainerId is read from the
            // container; those navigation properties must be loaded for the values to be filled.
            Mapper.CreateMap<DAL.Entities.Portal.Portlet, PortletDto>()
                .ForMember(e => e.TabId, opt => opt.MapFrom(src => src.PortletContainer.Section.Tab.Id))
                .ForMember(e => e.PortletContainerId, opt => opt.MapFrom(src => src.PortletContainer.Id));
            Mapper.CreateMap<DAL.Entities.Portal.Portlet, PortletBaseDto>();
            Mapper.CreateMap<Section, SectionDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Tab, TabDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Tab, TabBaseDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Portal, PortalDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Portal, PortalBaseDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Tab, FlowGroupTabDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Query, QueryDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Workflow, WorkflowDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Lov, LovDto>();
            // Two types each exist for GlobalVariableDto, TranslationDto and TranslationValueDto,
            // one in DTO.GlobalVariable or DTO.Translation and one in DTO.ImportExport, hence the
            // fully qualified names here and below.
            Mapper.CreateMap<DAL.Entities.Portal.GlobalVariable, DTO.GlobalVariable.GlobalVariableDto>();

            Mapper.CreateMap<DAL.Entities.Portal.Portal, PortalExportDto>();
            Mapper.CreateMap<PortalProperty, PortalPropertyExportDto>();
            Mapper.CreateMap<PortletProperty, PortletPropertyExportDto>();
            Mapper.CreateMap<PortletCommand, PortletCommandExportDto>();
            Mapper.CreateMap<Command, CommandDto>();
            Mapper.CreateMap<PortletSender, PortletSenderExportDto>();
            Mapper.CreateMap<PortletContainer, PortletContainerExportDto>();
            // OldId receives the entity's database key, so a portlet in an export document still
            // carries the key it had in the source portal.
            Mapper.CreateMap<DAL.Entities.Portal.Portlet, PortletExportDto>()
                .ForMember(dest => dest.OldId, opts => opts.MapFrom(src => src.Id));
            Mapper.CreateMap<Section, SectionExportDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Tab, TabExportDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Query, QueryExportDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Workflow, WorkflowExportDto>();
            Mapper.CreateMap<DAL.Entities.Portal.Lov, LovExportDto>();
            Mapper.CreateMap<Command, CommandExportDto>();
            Mapper.CreateMap<Plugin, PluginDto>();
            Mapper.CreateMap<Translation, DTO.Translation.TranslationDto>();
            Mapper.CreateMap<TranslationValue, DTO.Translation.TranslationValueDto>();
            Mapper.CreateMap<DAL.Entities.Portal.GlobalVariable, DTO.ImportExport.GlobalVariableDto>();
            Mapper.CreateMap<Translation, DTO.ImportExport.TranslationDto>();
            Mapper.CreateMap<TranslationValue, DTO.ImportExport.TranslationValueDto>();
        }

        private static void MapDTOsToEntities()
        {
            Mapper.CreateMap<PortalPropertyDto, PortalProperty>();
            Mapper.CreateMap<PortletPropertyDto, PortletProperty>();
            Mapper.CreateMap<PortletCommandDto, PortletCommand>();
            Mapper.CreateMap<PortletSenderDto, PortletSender>();
            // Id and Portlets are ignored, so mapping a DTO onto an existing container keeps that
            // container's key and portlet collection, while a newly created container leaves them
            // at their defaults.
            Mapper.CreateMap<PortletContainerDto, PortletContainer>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.Portlets, opt => opt.Ignore());
            Mapper.CreateMap<PortletBaseDto, DAL.Entities.Portal.Portlet>();
            // The section key works the same way: the DTO's Id is not copied, and the target
            // section keeps its own Id.
            Mapper.CreateMap<SectionDto, Section>()
                .ForMember(x => x.Id, opt => opt.Ignore());
            Mapper.CreateMap<TabDto, DAL.Entities.Portal.Tab>();
            Mapper.CreateMap<PortalDto, DAL.Entities.Portal.Portal>();
            Mapper.CreateMap<QueryDto, DAL.Entities.Portal.Query>();
            Mapper.CreateMap<WorkflowDto, DAL.Entities.Portal.Workflow>();
            Mapper.CreateMap<LovDto, DAL.Entities.Portal.Lov>();
            Mapper.CreateMap<DTO.GlobalVariable.GlobalVariableDto, DAL.Entities.Portal.GlobalVariable>();

            // These export maps ignore no members, so ids and child collections from an imported
            // document are copied onto the entities as they stand.
            Mapper.CreateMap<LovExportDto, DAL.Entities.Portal.Lov>();
            Mapper.CreateMap<PortalExportDto, DAL.Entities.Portal.Portal>();
            Mapper.CreateMap<PortalPropertyExportDto, PortalProperty>();
            Mapper.CreateMap<PortletDto, DAL.Entities.Portal.Portlet>();
            Mapper.CreateMap<PortletPropertyExportDto, PortletProperty>();
            Mapper.CreateMap<PortletCommandExportDto, PortletCommand>();
            Mapper.CreateMap<CommandDto, Command>();
            Mapper.CreateMap<PortletSenderExportDto, PortletSender>();
            Mapper.CreateMap<PortletContainerExportDto, PortletContainer>();
            Mapper.CreateMap<PortletExportDto, DAL.Entities.Portal.Portlet>();
            Mapper.CreateMap<SectionExportDto, Section>();
            Mapper.CreateMap<TabExportDto, DAL.Entities.Portal.Tab>();
            Mapper.CreateMap<QueryExportDto, DAL.Entities.Portal.Query>();
            Mapper.CreateMap<WorkflowExportDto, DAL.Entities.Portal.Workflow>();
            Mapper.CreateMap<LovExportDto, DAL.Entities.Portal.Lov>();

            Mapper.CreateMap<DTO.ImportExport.TranslationDto, Translation>();
            Mapper.CreateMap<DTO.ImportExport.GlobalVariableDto, DAL.Entities.Portal.GlobalVariable>();
            Mapper.CreateMap<DTO.ImportExport.TranslationValueDto, TranslationValue>();
        }
    }
}
