/*
 * Answers existence checks during an import for lists of values, installed plugins, tabs, portlet
 * containers, portlets, languages and commands. It uses lists and dictionaries loaded from the
 * repositories on first use and kept for the life of the instance. Containers and portlets are
 * keyed by internal name plus parent id, and each pair of exists methods shares one loader that
 * fills both the keyed dictionary and the plain name list. The Get...ByInternalName lookups read
 * only those loaded dictionaries, so the matching exists check must run first.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    #region Using Directives

    using AutoMapper;
    using DAL.Repositories;
    using DTO;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion Using Directives

    /// <summary>
    /// Represents import cache
    /// </summary>
    public class ImportCache
    {
        #region Public Constructors

        public ImportCache(IPortalUnitOfWork portalUnitOfWork)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException("portalUnitOfWork");
            }
            this.portalUnitOfWork = portalUnitOfWork;
        }

        #endregion Public Constructors

        #region Private Fields

        private readonly IPortalUnitOfWork portalUnitOfWork;
        private List<string> lovs;
        private Dictionary<string, IList<CommandDto>> commandDtos;
        private Dictionary<string, TabDto> tabs;
        private Dictionary<string, PortletContainerDto> portletContainers;
        private List<string> portletContainersInternalNames;
        private Dictionary<string, PortletDto> portlets;
        private List<string> portletsInternalNames;
        private List<string> languages;
        private List<string> plugins;

        #endregion Private Fields

        #region Public Methods

        public bool ListOfValueExists(string code)
        {
            if (lovs == null)
            {
                // Codes are loaded once. Any later insert is seen only if it is recorded through
                // AddListOfValue.
                lovs = portalUnitOfWork.LovRepository.Get().Select(x => x.Code).ToList();
            }
            return lovs.Contains(code);
        }

        public bool PluginIsInstalled(string pluginType)
        {
            if (plugins == null)
            {
                // Obsolete plugins count as not installed.
                plugins = portalUnitOfWork.PluginRepository.Get().Where(p => p.State != DAL.Enums.PluginState.Obsolete).Select(x => x.Code).ToList();
            }
            return plugins.Contains(pluginType);
        }

        /// <summary>
        /// This needs lovs to have been loaded by an earlier ListOfValueExists call, otherwise lovs
        /// is null and this line throws. Duplicate codes are not checked.
        /// </summary>
        public void AddListOfValue(string code)
        {
            lovs.Add(code);
        }

        public List<string> Languages
        {
            get
            {
                // Distinct languages across all translation values, computed on the first read. An
                // empty repository gives an empty list, which is cached like any other.
                return languages ?? (languages = portalUnitOfWork.TranslationValueRepository.Get().Select(x => x.Language).Distinct().ToList());
            }
        }

        public bool TabInternalNameExists(string internalName)
        {
            if (tabs == null)
            {
                tabs = new Dictionary<string, TabDto>();

                foreach (var tab in portalUnitOfWork.TabRepository.Get().ToList())
                {
                    // Dictionary.Add throws ArgumentException if two tabs share an internal name,
                    // so this load assumes tab internal names are unique.
                    tabs.Add(tab.InternalName, new TabDto
                    {
                        Id = tab.Id,
                        OrderId = tab.OrderId,
                        InternalName = tab.InternalName
                    });
                }
            }
            return tabs.ContainsKey(internalName);
        }

        public TabDto GetTabByInternalName(string internalName)
        {
            // This returns null only when tabs were never loaded. Once they are loaded, an unknown
            // name makes the indexer throw KeyNotFoundException, so callers check
            // TabInternalNameExists first.
            return tabs?[internalName];
        }

        public bool PortletContainerInternalNameExistInContainer(string internalName, int sectionId)
        {
            // Composite key of internal name and section id; for example, "Menu" in section 7
            // gives "Menu_7". The load below builds keys in the same format, so lookups match.
            var key = string.Format("{0}_{1}", internalName, sectionId);

            if (portletContainers == null)
            {
                portletContainers = new Dictionary<string, PortletContainerDto>();
                // Both collections are filled either here or in
                // PortletContainerInternalNameExists, whichever runs first. Each method tests a
                // different field for null, and the first load sets both, so the other method then
                // skips its own load.
                portletContainersInternalNames = new List<string>();

                foreach (var portletContainer in portalUnitOfWork.PortletContainerRepository.Get().ToList())
                {
                    // This reads portletContainer.Section.Id, so every container must have a
                    // section. A repeated name within one section makes Add throw.
                    portletContainers.Add(string.Format("{0}_{1}", portletContainer.InternalName, portletContainer.Section.Id), new PortletContainerDto
                    {
                        Id = portletContainer.Id,
                        OrderId = portletContainer.OrderId,
                        InternalName = portletContainer.InternalName,
                        Width = portletContainer.Width
                    });

                    // A name used in several sections appears here more than once, which Contains
                    // tolerates.
                    portletContainersInternalNames.Add(portletContainer.InternalName);
                }
            }
            return portletContainers.ContainsKey(key);
        }

        public bool PortletContainerInternalNameExists(string internalName)
        {
            if (portletContainersInternalNames == null)
            {
                portletContainers = new Dictionary<string, PortletContainerDto>();
                portletContainersInternalNames = new List<string>();

                foreach (var portletContainer in portalUnitOfWork.PortletContainerRepository.Get().ToList())
                {
                    portletContainers.Add(string.Format("{0}_{1}", portletContainer.InternalName, portletContainer.Section.Id), new PortletContainerDto
                    {
                        Id = portletContainer.Id,
                        OrderId = portletContainer.OrderId,
                        InternalName = portletContainer.InternalName,
                        Width = portletContainer.Width
                    });

                    portletContainersInternalNames.Add(portletContainer.InternalName);
                }
            }
            return portletContainersInternalNames.Contains(internalName);
        }

        public PortletContainerDto GetPortletContainerByInternalName(string internalName, int sectionId)
        {
            var key = string.Format("{0}_{1}", internalName, sectionId);
            // This has the same null and missing-key behaviour as GetTabByInternalName. Call
            // PortletContainerInternalNameExistInContainer with the same name and section first.
            return portletContainers?[key];
        }

        public bool PortletInternalNameExistsInContainer(string internalName, int portletContainerId)
        {
            // The key is internal name plus container id, matching the format built from
            // portlet.PortletContainer.Id in the load below.
            var key = string.Format("{0}_{1}", internalName, portletContainerId);

            if (portlets == null)
            {
                portlets = new Dictionary<string, PortletDto>();
                portletsInternalNames = new List<string>();

                foreach (var portlet in portalUnitOfWork.PortletRepository.Get().ToList())
                {
                    portlets.Add(string.Format("{0}_{1}", portlet.InternalName, portlet.PortletContainer.Id), new PortletDto
                    {
                        Id = portlet.Id,
                        OrderId = portlet.OrderId,
                        InternalName = portlet.InternalName
                    });

                    portletsInternalNames.Add(portlet.InternalName);
                }
            }
            return portlets.ContainsKey(key);
        }

        public bool PortletInternalNameExists(string internalName)
        {
            if (portletsInternalNames == null)
            {
                // This shares its load with PortletInternalNameExistsInContainer in the same way
                // as the two container methods do.
                portlets = new Dictionary<string, PortletDto>();
                portletsInternalNames = new List<string>();

                foreach (var portlet in portalUnitOfWork.PortletRepository.Get().ToList())
                {
                    portlets.Add(string.Format("{0}_{1}", portlet.InternalName, portlet.PortletContainer.Id), new PortletDto
                    {
                        Id = portlet.Id,
                        OrderId = portlet.OrderId,
                        InternalName = portlet.InternalName
                    });

                    portletsInternalNames.Add(portlet.InternalName);
                }
            }
            return portletsInternalNames.Contains(internalName);
        }

        public PortletDto GetPortletByInternalName(string internalName, int portletContainerId)
        {
            var key = string.Format("{0}_{1}", internalName, portletContainerId);
            return portlets?[key];
        }

        public CommandDto GetCommand(string pluginType, string code, string commandType)
        {
            if (commandDtos == null)
            {
                commandDtos = new Dictionary<string, IList<CommandDto>>();
                // Plugins and their Commands collections are queued as two futures in one batch.
                // When each plugin is mapped to PluginDto, its commands are then already loaded.
                var plugins = portalUnitOfWork.GetSession().QueryOver<DAL.Entities.Portal.Plugin>().Future();
                portalUnitOfWork.GetSession().QueryOver<DAL.Entities.Portal.Plugin>().Fetch(x => x.Commands).Eager.Future();

                foreach (var portletEntity in plugins.ToList())
                {
                    var portlet = Mapper.Map<PluginDto>(portletEntity);
                    // Keyed by plugin code, covering plugins in any state, including obsolete
                    // ones. A repeated code makes Add throw.
                    commandDtos.Add(portlet.Code, portlet.Commands);
                }
            }
            // The indexer throws if pluginType has no entry, and Single throws unless exactly one
            // command matches both code and command type.
            return commandDtos[pluginType].Single(x => x.Code == code && x.CommandType == commandType);
        }

        #endregion Public Methods
    }
}
