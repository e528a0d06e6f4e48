/*
 * Turns engine sub-tasks into web controls and writes controls back. Each time it asks the
 * injected mappers in their injected order and uses the first one that accepts.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers
{
    /// <summary>
    /// Runs the first sub-task mapper that takes a sub-task; a sub-task no mapper takes is left out.
    /// </summary>
    public class SubTaskMapperExecutor : ISubTaskMapperExecutor
    {
        private readonly IEnumerable<IMapper<SubTask, SubTaskControl>> mappers;

        public SubTaskMapperExecutor(IEnumerable<IMapper<SubTask, SubTaskControl>> mappers)
        {
            this.mappers = mappers.ToList();
        }

        public IEnumerable<SubTaskControl> MapFrom(IEnumerable<SubTask> froms)
        {
            // A mapper that returns null counts the same as no mapper; each dropped item makes the
            // result shorter than the input.
            return froms.Select(from => mappers.FirstOrDefault(m => m.ShouldMapFrom(from))?.MapFrom(from)).Where(c => c != null).ToList();
        }

        public void MapTo(IEnumerable<SubTaskControl> from, IEnumerable<SubTask> to)
        {
            // Zip pairs items by position and stops at the shorter sequence; a pair that no mapper
            // accepts on both sides is left unchanged.
            foreach (var (control, subTask) in from.Zip(to, (control, subTask) => (control, subTask)))
            {
                mappers.FirstOrDefault(m => m.ShouldMapFrom(subTask) && m.ShouldMapTo(control))?.MapTo(control, subTask);
            }
        }
    }
}
