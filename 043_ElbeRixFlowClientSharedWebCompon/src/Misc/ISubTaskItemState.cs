/*
 * Tracks visibility and a scrolled row count for each subtask, keyed by Guid. Add registers an
 * entry, Contains tests for one, and Remove and Clear drop entries.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

using System;

public interface ISubTaskItemState
{
    void Add(Guid subTaskId, bool isVisible, int numberOfRows);

    bool Contains(Guid subTaskId);

    bool IsVisible(Guid subTaskId);
    void SetVisibility(Guid subtaskId, bool visible);

    void SetNumberOfScrolledRows(Guid subtaskId, int numberOfRows);
    int GetNumberOfScrolledRows(Guid subtaskId);

    void Remove(Guid subTaskId);

    void Clear();
}
