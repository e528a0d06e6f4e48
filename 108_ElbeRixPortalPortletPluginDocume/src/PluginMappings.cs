/*
 * Registers the plugin's AutoMapper maps on the static Mapper, which the list controller uses for
 * Mapper.Map. RegistersMappings has to run before any of these conversions, because without a
 * registered map the conversion fails.
 */
using AutoMapper;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Misc;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement
{
    public class PluginMappings
    {
        public static void RegistersMappings()
        {
            MapEntitiesToViewModels();
        }

        private static void MapEntitiesToViewModels()
        {
            Mapper.CreateMap<Node, NodeViewModel>();
            Mapper.CreateMap<Node, NodeViewModelImport>();
            Mapper.CreateMap<Node, NodeViewModelBase>();
            // Document has no DocumentType member, so that value is computed from MimeType through
            // MimeMapper rather than copied by name.
            Mapper.CreateMap<Document, DocumentViewModel>().ForMember(e => e.DocumentType, opt => opt.MapFrom(src => MimeMapper.GetDocumentTypeByMimeType(src.MimeType)));
            Mapper.CreateMap<Node, FlowGroupDocManViewModel>();
            // This reverse map turns imported view models into Node entities, which the tree
            // import relies on.
            Mapper.CreateMap <NodeViewModelImport, Node > ();
            Mapper.CreateMap<Node, NodeViewModelImport>();
            
        }
    }
}
