/*
 * Reads all stored portal properties as DTOs and changes the value of a single property found by
 * its key.
 */
using System;
using System.Linq;
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.Settings;

namespace Elberix.Flow.Client.Portal2.Services
{
    public class PortalPropertyService : IPortalPropertyService
    {
        private readonly IMapper mapper;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public PortalPropertyService(IMapper mapper, IPortalUnitOfWork portalUnitOfWork)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }
   
        public IEnumerable<PortalPropertyDto> GetProperties()
        {
            return mapper.Map<IEnumerable<PortalPropertyDto>>(portalUnitOfWork.PortalPropertyRepository.Get());
        }

        public void UpdateSetting(string propertyKey, string propertyValue)
        {
            // Single throws when the key is missing or stored more than once. Only the value on
            // the loaded entity is changed here, and nothing is flushed, so the change is saved
            // only when the unit of work is flushed.
            this.portalUnitOfWork.PortalPropertyRepository.Get().Single(x => x.PropertyKey == propertyKey).PropertyValue = propertyValue;
        }
    }
}
