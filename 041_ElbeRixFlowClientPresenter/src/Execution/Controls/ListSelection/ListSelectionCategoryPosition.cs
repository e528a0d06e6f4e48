/*
 * Wraps a category index as a value type whose equality, hash code and operators depend only on
 * Category. This lets it serve as a dictionary key, such as the category cache in
 * ListSelectionGroup.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public readonly struct ListSelectionCategoryPosition : IEquatable<ListSelectionCategoryPosition>
    {
        public ListSelectionCategoryPosition(int category)
        {
            Category = category;
        }

        public int Category { get; }

        public override bool Equals(object obj)
        {
            return obj is ListSelectionCategoryPosition && ((ListSelectionCategoryPosition)obj).Category == Category;
        }

        public bool Equals(ListSelectionCategoryPosition other)
        {
            return other.Category == Category;
        }

        public override int GetHashCode()
        {
            return Category.GetHashCode();
        }

        /// <summary>
        /// Lets a plain int be passed wherever a category position is expected; for example, 3
        /// converts to a position with Category 3.
        /// </summary>
        public static implicit operator ListSelectionCategoryPosition(int category)
        {
            return new ListSelectionCategoryPosition(category);
        }
        
        public static bool operator ==(ListSelectionCategoryPosition id1, ListSelectionCategoryPosition id2)
        {
            return id1.Equals(id2);
        }

        public static bool operator !=(ListSelectionCategoryPosition id1, ListSelectionCategoryPosition id2)
        {
            return !id1.Equals(id2);
        }
    }
}
