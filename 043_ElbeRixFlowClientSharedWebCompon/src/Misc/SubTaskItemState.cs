/*
 * Tracks each sub-task's visibility and scrolled row count by id. Entries must be added before
 * they can be changed: setters ignore unknown ids, and getters return false or 0 for them.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class SubTaskItemState : ISubTaskItemState
    {
        /// <summary>
        /// Item1 is visibility and Item2 is the scrolled row count.
        /// </summary>
        private readonly Dictionary<Guid, (bool, int)> _subTasks = new();

        public void Add(Guid subTaskId, bool isVisible, int numberOfRows)
        {
            // The first values win: Add(id, true, 3) followed by Add(id, false, 0) keeps (true,
            // 3). Use the setters to change an entry.
            if (!Contains(subTaskId))
            {
                _subTasks.Add(subTaskId, (isVisible, numberOfRows));
            }
        }

        public bool Contains(Guid subTaskId)
        {
            return _subTasks.ContainsKey(subTaskId);
        }

        public bool IsVisible(Guid subTaskId)
        {
            return Contains(subTaskId) && _subTasks[subTaskId].Item1;
        }

        public void SetVisibility(Guid subTaskId, bool visible)
        {
            if (Contains(subTaskId))
            {
                // The tuple is rebuilt because a value tuple read from the dictionary is a copy,
                // so only one component changes.
                _subTasks[subTaskId] = (visible, _subTasks[subTaskId].Item2);
            }
        }

        public void SetNumberOfScrolledRows(Guid subTaskId, int numberOfRows)
        {
            if (Contains(subTaskId))
            {
                _subTasks[subTaskId] = (_subTasks[subTaskId].Item1, numberOfRows);
            }
        }

        public int GetNumberOfScrolledRows(Guid subTaskId)
        {
            if (Contains(subTaskId))
            {
                return _subTasks[subTaskId].Item2;
            }

            return 0;
        }

        public void Remove(Guid subTaskId)
        {
            if (Contains(subTaskId))
            {
                _subTasks.Remove(subTaskId);
            }
        }

        public void Clear()
        {
            _subTasks.Clear();
        }
    }
}
