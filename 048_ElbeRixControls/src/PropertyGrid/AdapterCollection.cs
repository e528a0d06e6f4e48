/*
 * Merges several property grid adapters into one, exposing all their items as one flattened
 * sequence and raising this collection's own PropertyChanged whenever any child adapter raises its
 * own.
 */
namespace ElbeRix.Controls.PropertyGrid
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Controls;
    using System.Windows.Forms;

    public class AdapterCollection : PropertyGridAdapter, IEnumerable
    {
        protected List<IAmazingPropertyGridAdapter> _adapters = new List<IAmazingPropertyGridAdapter>();

        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                // Evaluated lazily, so adapters added later still appear when the sequence is next
                // enumerated.
                return _adapters.SelectMany(a => a.AllItems);
            }
        }


        public void Add(params IAmazingPropertyGridAdapter[] adapters)
        {
            _adapters.AddRange(adapters);
            foreach (var item in adapters)
            {
                // Adding the same adapter twice subscribes it twice, so its changes are relayed
                // twice and its items listed twice.
                item.PropertyChanged += (s, e) =>
                {
                    // A sender that is not an IPropertyGridItem arrives as null.
                    OnPropertyChanged(s as IPropertyGridItem, e);
                };
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _adapters.GetEnumerator();
        }
    }
}
