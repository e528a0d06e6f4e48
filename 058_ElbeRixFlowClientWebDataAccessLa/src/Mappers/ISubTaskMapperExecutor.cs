/*
 * Converts engine SubTasks into SubTaskControl view models. MapTo copies controls back onto the
 * given sub-tasks and returns nothing.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers
{
    public interface ISubTaskMapperExecutor
    {
        IEnumerable<SubTaskControl> MapFrom( IEnumerable<SubTask> froms );

        void MapTo( IEnumerable<SubTaskControl> from, IEnumerable<SubTask> to );
    }
}
