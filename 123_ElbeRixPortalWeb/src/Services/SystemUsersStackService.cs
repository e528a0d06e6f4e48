/*
 * Authorized GET that returns the system users held on the current flow session. None of the
 * request's members are read, so every call gets the session's list as it stands.
 */
using System.Collections.Generic;
using AutoMapper;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Strings;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.TranslationEngine;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Models.Translations;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;

namespace ElbeRix.Portal.Web.Services
{
    [NcAuthorize]
    public class SystemUsersStackService : BaseService
    {
        /// <summary>
        /// The cache provider is passed straight to BaseService, and this class keeps no state of
        /// its own.
        /// </summary>
        public SystemUsersStackService(ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
        }

        public List<SharedSystemUser> Get(SystemUsersRequest request)
        {
            // The result depends only on WebSession.CurrentFlowSession, not on anything in the
            // request.
            return WebSession.CurrentFlowSession.SystemUsers;
        }
    }
}
