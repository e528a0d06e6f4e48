/*
 * Loads translations, lists of values and commands from the portal session once, maps them to
 * export DTOs and keeps them in lists that later calls filter instead of querying again. Each Get
 * method fills its list only on its first call, so database changes made afterwards are not seen
 * by this instance. WarmUp triggers all three loads and also loads portlets (with their
 * properties, commands and senders) and queries into the session ahead of an export.
 */
namespace ElbeRix.Portal.Services.ImportExport
{
    #region Using Directives

    using AutoMapper;
    using DAL.Entities.Portal;
    using DAL.Repositories;
    using DTO.ImportExport;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion Using Directives

    /// <summary>
    /// Represents export cache
    /// </summary>
    public class ExportCache
    {
        #region Public Constructors

        /// <summary>
        /// Every query in this class runs through the session of this unit of work, so the cached
        /// lists reflect that session's first load.
        /// </summary>
        public ExportCache(PortalUnitOfWork portalUnitOfWork)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException("portalUnitOfWork");
            }
            this.portalUnitOfWork = portalUnitOfWork;
        }

        #endregion Public Constructors

        #region Private Fields

        private readonly PortalUnitOfWork portalUnitOfWork;
        /// <summary>
        /// Null until the first GetTranslations call. After that it holds every translation, mapped
        /// once, and later calls return it as is.
        /// </summary>
        private List<TranslationDto> translationDtos;
        /// <summary>
        /// Null means the list is not loaded yet. Once filled, it holds the full set and each call
        /// filters it rather than querying again.
        /// </summary>
        private List<LovExportDto> lovDtos;
        private List<CommandExportDto> commandDtos;

        #endregion Private Fields

        #region Public Methods


         /// <summary>
        /// In these operations are called five large queries into database and mapped result to DTOs
        /// </summary>
        public void WarmUp()
        {
            GetTranslations();
            GetListOfValues();
            GetCommands();

            // Three eager-fetch futures for the portlet collections are queued here. They run in
            // one batch with the plain portlet query when ToList is called below, so those
            // collections are already loaded when portlets are exported. The results themselves
            // are discarded.
            portalUnitOfWork.GetSession().QueryOver<Portlet>().Fetch(x => x.Properties).Eager.Future();
            portalUnitOfWork.GetSession().QueryOver<Portlet>().Fetch(x => x.Commands).Eager.Future();
            portalUnitOfWork.GetSession().QueryOver<Portlet>().Fetch(x => x.Senders).Eager.Future();
            portalUnitOfWork.GetSession().QueryOver<Portlet>().Future().ToList();
            portalUnitOfWork.GetSession().QueryOver<Query>().Future().ToList();
        }

        public IEnumerable<TranslationDto> GetTranslations()
        {
            if (translationDtos == null)
            {
                translationDtos = new List<TranslationDto>();
                // The first future yields the translations. The second, which fetches
                // TranslationValues eagerly, runs in the same batch when ToList is called. Mapping
                // each translation then reads values that are already loaded, rather than issuing
                // one query per translation.
                var translations = portalUnitOfWork.GetSession().QueryOver<Translation>().Future();
                portalUnitOfWork.GetSession().QueryOver<Translation>().Fetch(x => x.TranslationValues).Eager.Future();

                foreach (var translation in translations.ToList())
                {
                    translationDtos.Add(Mapper.Map<TranslationDto>(translation));
                }
            }
            return translationDtos;
        }

        public IEnumerable<LovExportDto> GetListOfValues(IEnumerable<string> codes = null)
        {
            if (lovDtos == null)
            {
                lovDtos = new List<LovExportDto>();
                IEnumerable<Lov> lovs = portalUnitOfWork.GetSession().QueryOver<Lov>().Future();
                portalUnitOfWork.GetSession().QueryOver<Lov>().Fetch(x => x.Query).Eager.Future();

                foreach (var lov in lovs.ToList())
                {
                    lovDtos.Add(Mapper.Map<LovExportDto>(lov));
                }
            }

            // Without codes, the list is still loaded but null is returned, which is how WarmUp
            // calls it. With codes, only matching entries come back: codes {"A","B"} against
            // cached codes A and C yield just the A entry, and an empty sequence yields an empty
            // list.
            if (codes != null)
            {
                List<string> lovCodes = codes.ToList();
                return lovDtos.Where(lovDto => lovCodes.Contains(lovDto.Code)).ToList();
            }
            return null;
        }

        public IEnumerable<CommandExportDto> GetCommands(IEnumerable<int> commandIds = null)
        {
            if (commandDtos == null)
            {
                commandDtos = new List<CommandExportDto>();
                // Unlike the other two loads, no related collection is fetched eagerly here.
                foreach (var command in portalUnitOfWork.GetSession().QueryOver<Command>().Future().ToList())
                {
                    commandDtos.Add(Mapper.Map<CommandExportDto>(command));
                }
            }

            // This follows the same contract as GetListOfValues: null when no ids are given,
            // otherwise the cached commands whose Id is in the list.
            if (commandIds != null)
            {
                List<int> ids = commandIds.ToList();
                return commandDtos.Where(c => ids.Contains(c.Id)).ToList();
            }
            return null;
        }

        #endregion Public Methods
    }
}
