/*
 * Handles GET api/sections/{parentId} and returns the sections for that parent id. It loads the
 * caller's session from the session cache, then asks the hierarchical section service for the
 * list, passing the session's roles unless the session is an admin.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Sections
{
    [Route("api/sections")]
    public class SectionsController : BaseController
    {
        private readonly IHierarchicalEntityService<SectionDto> sectionHierarchicalEntityService;
        private readonly ISessionCache sessionCache;

        /// <summary>
        /// Rejects a null section service or session cache with ArgumentNullException, so Get can
        /// use both without checks; headers and headersReader go to the base class.
        /// </summary>
        public SectionsController(IHeaders headers, IHierarchicalEntityService<SectionDto> sectionHierarchicalEntityService, ISessionCache sessionCache, IHeadersReader headersReader) : base(headers, headersReader)
        {
            this.sectionHierarchicalEntityService = sectionHierarchicalEntityService ?? throw new ArgumentNullException(nameof(sectionHierarchicalEntityService));
            this.sessionCache = sessionCache ?? throw new ArgumentNullException(nameof(sessionCache));
        }

        [HttpGet("{parentId}")]
        public async Task<List<SectionDto>> Get(int parentId)
        {
            // SessionContext comes from the base class, and the session it yields decides which
            // service overload runs below.
            BaseSession session = await sessionCache.GetAsync(SessionContext);

            // Admin sessions call GetMany with the parent id alone; every other session also
            // passes its Roles.
            return session.IsAdmin ? sectionHierarchicalEntityService.GetMany(parentId) :
                    sectionHierarchicalEntityService.GetMany(parentId, session.Roles);
        }
    }
}
