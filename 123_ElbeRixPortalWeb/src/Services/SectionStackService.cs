/*
 * Authorized endpoints that create, update and delete sections. Each one maps the view model to a
 * SectionDto with AutoMapper and passes it to the hierarchical entity service. Post adds the
 * section under its tab and returns the int the service gives back. Put updates two sections in
 * one request, changing the service's SkipCommit flag between the two calls.
 */
using System;
using AutoMapper;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Services
{
    [NcAuthorize]
    public class SectionStackService : Service
    {
        private readonly IHierarchicalEntityService<SectionDto> sectionHierarchicalEntityService;

        public SectionStackService(IHierarchicalEntityService<SectionDto> sectionHierarchicalEntityService)
        {
            if (sectionHierarchicalEntityService == null)
                throw new ArgumentNullException("sectionHierarchicalEntityService");

            this.sectionHierarchicalEntityService = sectionHierarchicalEntityService;
        }

        public int Post(SectionViewModel sectionViewModel)
        {
            var sectionDto = Mapper.Map<SectionDto>(sectionViewModel);
            return sectionHierarchicalEntityService.Add(sectionViewModel.TabId, sectionDto);
        }

        public void Put(SectionsViewModel sectionsViewModel)
        {
            // The flag lives on the injected service instance, so it is set only for the first
            // update and must be cleared before the second. If it were left set, later calls on
            // the same service would keep it.
            sectionHierarchicalEntityService.SkipCommit = true;
            var sectionDtoFirst = Mapper.Map<SectionDto>(sectionsViewModel.SectionViewModelFirst);
            sectionHierarchicalEntityService.Update(sectionsViewModel.SectionViewModelFirst.Id, sectionDtoFirst);

            var sectionDto = Mapper.Map<SectionDto>(sectionsViewModel.SectionViewModelSecond);
            sectionHierarchicalEntityService.SkipCommit = false;
            sectionHierarchicalEntityService.Update(sectionsViewModel.SectionViewModelSecond.Id, sectionDto);
        }

        public void Delete(SectionRequest sectionRequest)
        {
            // The section is deleted by the request's Id alone, and no tab id is needed.
            sectionHierarchicalEntityService.Delete(sectionRequest.Id);
        }
    }
}
