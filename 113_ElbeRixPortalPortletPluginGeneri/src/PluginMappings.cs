/*
 * Sets up the AutoMapper map that copies a tree request's matching properties into a data source
 * execution DTO.
 */
namespace ElbeRix.Portal.PortletPlugin.GenericTree
{
    using AutoMapper;
    using Portal.DTO.DataSource;
    using Requests;

    public class PluginMappings
    {
        public static void RegistersMappings()
        {
            MapViewModelsToDtos();
        }

        private static void MapViewModelsToDtos()
        {
            Mapper.CreateMap<GenericTreeRequest, DataSourceExecutionDto>();
        }
    }
}
