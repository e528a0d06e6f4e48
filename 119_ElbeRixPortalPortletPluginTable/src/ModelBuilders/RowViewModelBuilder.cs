/*
 * Copies each RowDto's key/value pairs into a new RowViewModel. Row order and each row's key order
 * are kept, and values are passed through unchanged.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.PortletPlugin.Table.ModelBuilders
{
    public static class RowViewModelBuilder
    {
        public static List<RowViewModel> Build(IEnumerable<RowDto> rowDtos)
        {
            var rowViewModels = new List<RowViewModel>();

            foreach (RowDto row in rowDtos)
            {
                var rowViewModel = new RowViewModel();
                foreach(string key in row.Keys)
                {
                    rowViewModel.Add(key, row[key]);
                }
                rowViewModels.Add(rowViewModel);
            }

            return rowViewModels;
        }
    }
}
