/*
 * Constructor of the partial SectionService, which serves SectionDto as a hierarchical entity. It
 * requires a mapper, a unit of work and a content manager, and throws ArgumentNullException for
 * any null one. When several are null, mapper is reported first, then safeContentManager, then
 * portalUnitOfWork.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using Elberix.Flow.Client.Portal2.Dto;


namespace Elberix.Flow.Client.Portal2.Services
{
    public partial class SectionService : IHierarchicalEntityService<SectionDto>
    {

       private readonly IMapper mapper;
       private readonly ISafeContentManager safeContentManager;
       private readonly IPortalUnitOfWork portalUnitOfWork;



        public SectionService(IMapper mapper, IPortalUnitOfWork portalUnitOfWork, ISafeContentManager safeContentManager)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.safeContentManager = safeContentManager ?? throw new ArgumentNullException(nameof(safeContentManager));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }
    }
}
