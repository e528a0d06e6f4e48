/*
 * Maps lists of values between stored entities and DTOs through AutoMapper and the portal unit of
 * work, and handles their JSON data-source configuration. Lookups by id use Single, which throws
 * if no record or more than one record matches.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;

namespace Elberix.Flow.Client.Portal2.Services.ListOfValues
{
    public class ListOfValuesService : IListOfValuesService
    {
        private readonly IMapper mapper;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public ListOfValuesService(IMapper mapper, IPortalUnitOfWork portalUnitOfWork)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public IEnumerable<LovBaseDto> GetMany()
        {
            return mapper.Map<IEnumerable<LovBaseDto>>(portalUnitOfWork.LovRepository.Get());
        }

        public LovDto Get(Guid id)
        {
            return mapper.Map<LovDto>(portalUnitOfWork.LovRepository.Get().Single(x => x.Id == id));
        }

        /// <summary>
        /// The returned id is whatever the entity carries after Add.
        /// </summary>
        public Guid Create(LovDto lovDto)
        {
            var lov = mapper.Map<Lov>(lovDto);
            portalUnitOfWork.LovRepository.Add(lov);
            return lov.Id;
        }

        public void Update(LovDto lovDto)
        {
            var lov = mapper.Map<Lov>(lovDto);
            portalUnitOfWork.LovRepository.Update(lov);
        }

        public void Delete(Guid id)
        {
            var lov = portalUnitOfWork.LovRepository.Get().Single(x => x.Id == id);
            portalUnitOfWork.LovRepository.Delete(lov);
        }

        /// <summary>
        /// This is a duplicate-name check. Guid.Empty marks an unsaved record, so any record with
        /// that name counts. Otherwise the record itself is excluded: renaming record A to the name
        /// of record B gives true, and keeping A's own name gives false.
        /// </summary>
        public bool Exists(Guid id, string name)
        {
            if (id == Guid.Empty)
            {
                // new record
                return portalUnitOfWork.LovRepository.Get().Count(x => x.Name == name) > 0;
            }
            // exists record
            return portalUnitOfWork.LovRepository.Get().Count(x => x.Name == name && x.Id != id) > 0;
        }

        public StandardDataSourceConfiguration GetConfiguration(Guid id)
        {
            return JsonConvert.DeserializeObject<StandardDataSourceConfiguration>(portalUnitOfWork.LovRepository.GetById(id).Configuration);
        }

        /// <summary>
        /// Property names are written in camelCase. Newtonsoft matches names case-insensitively by
        /// default, so DeserializeConfigurationObject reads this output back without the same
        /// settings.
        /// </summary>
        public string SerializeConfigurationObject(StandardDataSourceConfiguration configuration)
        {
            return JsonConvert.SerializeObject(configuration,
                new JsonSerializerSettings
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                });
        }

        public StandardDataSourceConfiguration DeserializeConfigurationObject(string configuration)
        {
            return JsonConvert.DeserializeObject<StandardDataSourceConfiguration>(configuration);
        }
    }
}
