using System;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Misc;

namespace ElbeRix.Portal.Services
{
    /// <summary>
    /// Представляет сервис для работы с системными данными
    /// </summary>
    public class EnterService : IEnterService
    {
        private readonly FlowUnitOfWork _flowUnitOfWork;
        private readonly IVersionService _versionService;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EnterService" />
        /// </summary>
        /// <param name="flowUnitOfWork">Экземпляр класса <see cref="FlowUnitOfWork" />, используемый для работы с хранилищем</param>
        /// <param name="versionService">Экземпляр класса <see cref="IVersionService" />, используемый для работы с версией продукта</param>
        public EnterService(FlowUnitOfWork flowUnitOfWork, IVersionService versionService)
        {
            if (flowUnitOfWork == null)
                throw new ArgumentNullException(nameof(flowUnitOfWork));
            if (versionService == null)
                throw new ArgumentNullException(nameof(versionService));
            _flowUnitOfWork = flowUnitOfWork;
            _versionService = versionService;
        }

        /// <summary>
        /// Возвращает системные данные
        /// </summary>
        /// <returns>Экземпляр класса <see cref="EnterDto" />, представляющий системные данные</returns>
        public EnterDto Get()
        {
            // Single throws if no environment, or more than one, has the configured name. A
            // misconfiguration therefore fails loudly instead of returning an empty language list.
            var enterDto = new EnterDto {Environment = Configuration.FlowEnvironment};
            enterDto.LanguageCodes =
                _flowUnitOfWork.EnvironmentsRepository.Get().Single(x => x.Name == enterDto.Environment)
                    .Languages.Select(x => x.LanguageCode).ToList();
            // The version is the short form, the same one the license checks compare against.
            enterDto.Version = _versionService.GetShortVersion();
            return enterDto;
        }
    }
}
