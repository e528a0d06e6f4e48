/*
 * Imports exported sections under one parent by passing each item, in list order, to the injected
 * section import service. With SectionImportService, a null parentId makes every call create
 * nothing and return null.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Collections.Generic;
using NHibernate.Linq;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class SectionImportExecutor : IImportExecutor<SectionExportDto>
    {
        private readonly IImportService<SectionExportDto, Section> sectionImportService;

        public SectionImportExecutor(IImportService<SectionExportDto, Section> sectionImportService)
        {
            this.sectionImportService = sectionImportService ?? throw new ArgumentNullException(nameof(sectionImportService));
        }

        public void AddMany(IList<SectionExportDto> items, int? parentId = null)
        {
            // Each call flushes and recursively imports its children before the next item starts.
            foreach (var i in items)
            {
                sectionImportService.Add(i, parentId);
            }

        }
    }
}
