/*
 * Lets the user pick one row from a menu of value and text rows, tracking both the selected index
 * and the index it started with. The template decides whether there is an empty option and whether
 * choosing it is allowed. ToTrinket returns the selected row's value or an empty string. On
 * reload, the selection is merged by row value rather than by index, comparing the old starting
 * choice, the old current choice and the new item's choice.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class MenuSelectionItem : InputInteractionItem, ICanBePacked, ITypeConvertable
    {
        public MenuSelectionItem(MenuSelectionItemTemplate template, string prompt, List<MenuRow> rows, int selectedIndex, bool hidden, IInteractionItemHabitat habitat) : base(template, hidden, habitat)
        {
            Prompt = prompt;
            Rows = rows;
            // Both start equal; InitialSelectedIndex stays as the baseline for the three-way merge
            // on reload, while SelectedIndex follows the user.
            SelectedIndex = this.InitialSelectedIndex = selectedIndex;
        }
        
        public new MenuSelectionItemTemplate Template => (MenuSelectionItemTemplate) base.Template;

        public string Prompt { get; private set; }
        public bool HasEmptyOption => Template.HasEmptyOption;
        public bool AllowEmptyOption => Template.AllowEmptyOption;
        public string KeyFieldId => Template.KeyFieldId;

        public List<MenuRow> Rows { get; private set; }

        public int SelectedIndex { get; set; }
        /// <summary>
        /// A row's key is the string form of its value; an index outside the rows, such as -1,
        /// gives no key.
        /// </summary>
        protected IMaybe<string> KeyFor(int index) => index < 0 || index >= Rows.Count
                                                          ? Actually.No<string>()
                                                          : Rows[index].Value.ToString().ToSome();
        
        public int InitialSelectedIndex { get; private set; }
        
        public override Task MergeFrom(InteractionItem predecessor)
        {
            if (predecessor is MenuSelectionItem old)
            {
                var initialKey = old.KeyFor(old.InitialSelectedIndex);
                var oldKey = old.KeyFor(old.SelectedIndex);
                var newKey = this.KeyFor(this.SelectedIndex);
                // ValueMerger combines the three keys under the template's reload merge strategy.
                var mergeResult = ValueMerger.Merge(initialKey, oldKey, newKey, Template.ReloadMergeStrategy);

                // The merged key is looked up by value in the new rows. For example, old rows A,
                // B, C started on A and the user chose C; if the merge yields C and the new rows
                // are A, C, the new index is 1. If the merge yields no key, or no row has it, the
                // current index is kept.
                var newIndex =
                    mergeResult
                        .Bind(v => Rows.FirstIndexOrNone(r => r.Value.ToString() == v))
                        .Otherwise(SelectedIndex);

                this.SelectedIndex = newIndex;
            }

            return Task.CompletedTask;
        }

        protected override Task<Trinket> ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // With no rows or an index outside them, or an empty option still selected when that is
            // not allowed, the output is the empty string.
            if (!this.IsOutputAcceptable || this.SelectedIndex < 0 || this.SelectedIndex >= Rows.Count)
            {
                return Task.FromResult((Trinket) StringTrinket.Empty);
            }

            return Task.FromResult(Rows[this.SelectedIndex].Value);
        }

        /// <summary>
        /// Treats index 0 as the empty option: when the menu has one and it may not be chosen, a
        /// visible item needs an index above 0.
        /// </summary>
        public override bool IsOutputAcceptable => AllowEmptyOption || !HasEmptyOption || this.SelectedIndex > 0 || this.Hidden;

        public override T Accept<T>(IInteractionItemVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            return AsyncEnumerable.Empty<Treasure>();
        }

        /// <summary>
        /// The selected index is stored as a string and read back with int.Parse in the packed
        /// constructor.
        /// </summary>
        public new PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedMenuSelectionItem
                   {
                       Prompt = this.Prompt,
                       SelectedIndex = this.SelectedIndex.ToString(),
                       Rows = this.Rows.Cast<ICanBePacked>().PackMany(packingContext),
                   }.WithParent(base.Pack(packingContext));
        }

        public MenuSelectionItem(PackedMenuSelectionItem packed, PackingContext packingContext): base(packed.Parent, packingContext)
        {
            Prompt = packed.Prompt;
            Rows = packed.Rows.UnpackMany<MenuRow>(packingContext).ToList();
            this.SelectedIndex = int.Parse(packed.SelectedIndex);
        }

        internal MenuSelectionItem(MenuSelectionItemContainer container, PackingContext context) : base(container.Parent, context)
        {
            Prompt = container.Prompt;
            Rows = container.Rows.ToList();
            this.SelectedIndex = container.SelectedIndex;
            this.InitialSelectedIndex = container.InitialSelectedIndex;
        }
    }
}
