using System;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.TranslationEngine;
using AutoMapper;

namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    public class PortalMigration5_10_2_3To5_10_4_0 : IPortalMigration
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;
        private readonly ITranslateService<PortalBaseDto> _portalTranslateService;

        public PortalMigration5_10_2_3To5_10_4_0(PortalUnitOfWork portalUnitOfWork, ITranslateService<PortalBaseDto> portalTranslateService)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException("portalUnitOfWork");
            }
            if (portalTranslateService == null)
            {
                throw new ArgumentNullException("portalTranslateService");
            }

            _portalUnitOfWork = portalUnitOfWork;
            _portalTranslateService = portalTranslateService;
        }

        public string MigrationVersion
        {
            get { return "5.10.4.0"; }
        }

        public void Execute()
        {
            // Single throws if the repository holds zero portals or more than one, so the
            // migration stops instead of picking one of them.
            var portalFromDatabase = _portalUnitOfWork.PortalRepository.Get().Single();
            // The static Mapper needs a mapping from the entity type to PortalBaseDto to be
            // configured beforehand.
            var portalDto = Mapper.Map<PortalBaseDto>(portalFromDatabase);
            _portalTranslateService.Update(portalDto.Id, portalDto);
        }
    }
}
