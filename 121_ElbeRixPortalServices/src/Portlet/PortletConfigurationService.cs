/*
 * Reads and writes portlet data through a unit of work. PortletConfigurationService handles a
 * portlet's whole configuration string. The two property services handle its key/value properties:
 * one works over PortalUnitOfWork and the other over PortalSqlServerUnitOfWork, with the same
 * lookup logic. Each method loads entities by id or by portlet type code, changes them in memory
 * and passes them to a repository's Update. None of these methods calls Commit or Flush itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using PortalPortlet = ElbeRix.Portal.DAL.Entities.Portal.Portlet;
using PortalPortletProperty = ElbeRix.Portal.DAL.Entities.Portal.PortletProperty;

namespace ElbeRix.Portal.Services.Portlet
{
    public class PortletConfigurationService : IPortletConfigurationService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public PortletConfigurationService(PortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public string Get(int portletId)
        {
            // GetById is dereferenced directly, so the caller must pass the id of an existing
            // portlet.
            return portalUnitOfWork.PortletRepository.GetById(portletId).Configuration;
        }

        public void Set(int portletId, string configuration)
        {
            // The whole configuration string is replaced; nothing is merged with the previous
            // value.
            PortalPortlet portlet = portalUnitOfWork.PortletRepository.GetById(portletId);

            portlet.Configuration = configuration;

            portalUnitOfWork.PortletRepository.Update(portlet);
        }
    }

    public class PortletPropertyService : IPortletPropertyService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public PortletPropertyService(PortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// Returns property id mapped to property value, not portlet id, for each portlet of type
        /// code that holds propertyName. If two such portlets hold the key in properties with ids 7
        /// and 9, the result is {7: value7, 9: value9}.
        /// </summary>
        public Dictionary<int, string> GetByPropertyName(string code, string propertyName)
        {
            // Returns an empty dictionary when no property anywhere uses the key, whatever its
            // portlet type.
            if (portalUnitOfWork.PortletPropertyRepository.Get().Count(x => x.PropertyKey == propertyName) == 0)
            {
                return new Dictionary<int, string>();
            }

            List<PortalPortlet> portlets = portalUnitOfWork.PortletRepository.Get().Where(x => x.PortletType == code && x.Properties.Any(y => y.PropertyKey == propertyName)).ToList();

            // Single throws if a matching portlet holds the key more than once, so each portlet
            // must carry a given key at most once.
            return portlets.Select(portlet => portlet.Properties.Single(x => x.PropertyKey == propertyName)).ToDictionary(property => property.Id, property => property.PropertyValue);
        }

        public string GetByPropertyNameAndId(string code, string propertyName, int portletId)
        {
            PortalPortlet portlet = portalUnitOfWork.PortletRepository.GetById(portletId);

            // Returns null both when the portlet's type differs from code and when the portlet
            // lacks the key.
            if (portlet.PortletType == code && portlet.Properties.Any(y => y.PropertyKey == propertyName))
            {
                return portlet.Properties.Single(x => x.PropertyKey == propertyName).PropertyValue;
            }

            return null;
        }

        public void CreateNew(string code, string propertyName, string content)
        {
            // Adds the property to every portlet of the type that does not already hold the key,
            // so calling twice leaves no duplicates for the Single lookups.
            portalUnitOfWork.PortletRepository.Get().Where(x => x.PortletType == code && !x.Properties.Any(y => y.PropertyKey == propertyName)).ToList()
               .ForEach(portlet =>
               {
                   portlet.Properties.Add(new PortalPortletProperty {PropertyKey = propertyName, PropertyValue = content});
                   portalUnitOfWork.PortletRepository.Update(portlet);
               });
        }

        public void Modify(int portletId, string propertyName, string newPropertyName, string content)
        {
            // Every property on the portlet whose key equals propertyName gets both the new key
            // and the new value. If none match, nothing changes.
            foreach (PortalPortletProperty property in portalUnitOfWork.PortletRepository.GetById(portletId).Properties.Where(x => x.PropertyKey == propertyName))
            {
                property.PropertyKey = newPropertyName;
                property.PropertyValue = content;

                portalUnitOfWork.PortletPropertyRepository.Update(property);
            }
        }

        /// <summary>
        /// Works on a single property row found by its own id, changing both its key and its value.
        /// </summary>
        public void Modify(int propertyId, string newPropertyName, string content)
        {
            PortalPortletProperty portletProperty = portalUnitOfWork.PortletPropertyRepository.GetById(propertyId);

            portletProperty.PropertyValue = content;
            portletProperty.PropertyKey = newPropertyName;

            portalUnitOfWork.PortletPropertyRepository.Update(portletProperty);
        }

        public KeyValuePair<int, string> GetValueByPortletIdAndPropertyName(int portletId, string propertyName)
        {
            // Values "-1", "[]" and "{}" count as unset and are skipped. SingleOrDefault throws if
            // more than one remaining property has the key.
            PortalPortletProperty propertyItem = portalUnitOfWork.PortletRepository.GetById(portletId).Properties.SingleOrDefault(x => x.PropertyKey == propertyName && x.PropertyValue != "-1" && x.PropertyValue != "[]" && x.PropertyValue != "{}");
            // When nothing qualifies, the default pair is returned, which has Key 0 and Value
            // null.
            return propertyItem != null ? new KeyValuePair<int, string>(propertyItem.Id, propertyItem.PropertyValue) : default(KeyValuePair<int, string>);
        }

        public void Set(int propertyId, string content)
        {
            PortalPortletProperty portletProperty = portalUnitOfWork.PortletPropertyRepository.GetById(propertyId);

            portletProperty.PropertyValue = content;

            portalUnitOfWork.PortletPropertyRepository.Update(portletProperty);
        }

        /// <summary>
        /// Uses FilterBy rather than Get to select portlets by type, and pairs each portlet id with
        /// its raw configuration string.
        /// </summary>
        public List<KeyValuePair<int, string>> GetPortletsConfigurations(string code)
        {
            return portalUnitOfWork.PortletRepository
                .FilterBy(x => x.PortletType == code)
                .Select(x => new KeyValuePair<int, string>(x.Id, x.Configuration)).ToList();
        }
    }

    public class PortletPropertySqlServerService : IPortletPropertySqlServerService
    {
        private readonly PortalSqlServerUnitOfWork portalUnitOfWork;

        public PortletPropertySqlServerService(PortalSqlServerUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// Same lookup as the PortletPropertyService version, run against the SQL Server unit of
        /// work, with the same empty-key short cut and the same Single rule.
        /// </summary>
        public Dictionary<int, string> GetByPropertyName(string code, string propertyName)
        {
            if (portalUnitOfWork.PortletPropertyRepository.Get().Count(x => x.PropertyKey == propertyName) == 0)
            {
                return new Dictionary<int, string>();
            }

            List<PortalPortlet> portlets = portalUnitOfWork.PortletRepository.Get().Where(x => x.PortletType == code && x.Properties.Any(y => y.PropertyKey == propertyName)).ToList();

            return portlets.Select(portlet => portlet.Properties.Single(x => x.PropertyKey == propertyName)).ToDictionary(property => property.Id, property => property.PropertyValue);
        }

        public string GetByPropertyNameAndId(string code, string propertyName, int portletId)
        {
            PortalPortlet portlet = portalUnitOfWork.PortletRepository.GetById(portletId);

            if (portlet.PortletType == code && portlet.Properties.Any(y => y.PropertyKey == propertyName))
            {
                return portlet.Properties.Single(x => x.PropertyKey == propertyName).PropertyValue;
            }

            return null;
        }

        public void CreateNew(string code, string propertyName, string content)
        {
            // Adds the property to every portlet of the type, including portlets that already hold
            // the key.
            portalUnitOfWork.PortletRepository.Get().Where(x => x.PortletType == code).ToList()
                .ForEach(portlet =>
                {
                    portlet.Properties.Add(new PortalPortletProperty { PropertyKey = propertyName, PropertyValue = content });
                    portalUnitOfWork.PortletRepository.Update(portlet);
                });
        }
        
        /// <summary>
        /// Changes only the value of the property row with that id; its key stays as it was.
        /// </summary>
        public void Set(int propertyId, string content)
        {
            PortalPortletProperty portletProperty = portalUnitOfWork.PortletPropertyRepository.GetById(propertyId);

            portletProperty.PropertyValue = content;

            portalUnitOfWork.PortletPropertyRepository.Update(portletProperty);
        }
    }
}
