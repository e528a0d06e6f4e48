using Elberix.Flow.Client.Portal2.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;

public interface ISectionMergeExecutor
{
    /// <summary>
    /// This method knows that all the given <param name="input"></param> parameters contains the same section and will then merge them
    /// into one object.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    IList<PortletContainerExportDto> Merge(IList<IList<PortletContainerExportDto>> input);
}
