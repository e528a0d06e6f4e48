/*
 * Supplies the language codes that new translation rows are seeded with, taken from the stored
 * translation values, and passes through the language codes of a flow session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client;
using ElbeRix.Portal.DAL;
using ElbeRix.Portal.DAL.Repositories;

namespace ElbeRix.Portal.TranslationEngine
{
    public class LanguageService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public LanguageService(PortalUnitOfWork portalUnitOfWork)
        {
            if (portalUnitOfWork == null)
                throw new ArgumentNullException("portalUnitOfWork");

            this.portalUnitOfWork = portalUnitOfWork;
        }

        private List<string> languages;
        public List<string> Languages
        {
            // Built on first read from the distinct Language of every stored translation value,
            // then cached on this instance and reused. An empty table gives an empty list.
            get { return languages ?? (languages = portalUnitOfWork.TranslationValueRepository.Get().Select(x => x.Language).Distinct().ToList()); }
        }

        public List<string> GetFlowLanguageCodes(IFlowSession flowSession)
        {
            return flowSession.FlowServerContact.LanguageCodes.ToList();
        }
    }
}
