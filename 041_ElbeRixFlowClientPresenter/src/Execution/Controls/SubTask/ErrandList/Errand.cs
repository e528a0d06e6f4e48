/*
 * Holds a snapshot of one errand, read from an ISubTaskErrandListQuerist when it is constructed.
 * Later changes in the querist do not show up here; a new Errand must be built to see them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList
{
    public class Errand
    {
        private readonly int _index;
        private readonly bool _isCompleted;
        private readonly bool _isRemovable;
        private readonly IReadOnlyCollection<(string, string)> _blurbs;
        private readonly string _title;

        /// <summary>
        /// Reads every value once, in this order. For each blurb index from 0 to NumberBlurbs minus
        /// one it stores a pair of the blurb's title and value. If the count is 0 the list is
        /// empty.
        /// </summary>
        internal Errand(ISubTaskErrandListQuerist querist, int index)
        {
            _index = index;
            _isCompleted = querist.IsErrandCompleted(_index);
            _isRemovable = querist.IsErrandRemovable(_index);
            // The ToList call forces the querist calls to run now. Without it they would run again
            // each time Blurbs is enumerated.
            _blurbs = Enumerable.Range(0, querist.NumberBlurbs(_index))
                .Select(i => (querist.TitleOfBlurb(_index, i), querist.ValueOfBlurb(_index, i)))
                .ToList();
            _title = querist.TitleOfErrand(_index);
        }

        public int Index()
        {
            return _index;
        }

        public string Title()
        {
            return _title;
        }

        public bool IsCompleted()
        {
            return _isCompleted;
        }

        public bool IsRemovable()
        {
            return _isRemovable;
        }

        public IEnumerable<(string, string)> Blurbs()
        {
            return _blurbs;
        }

        public int NumberOfBlurbs()
        {
            return _blurbs.Count;
        }
    }
}
