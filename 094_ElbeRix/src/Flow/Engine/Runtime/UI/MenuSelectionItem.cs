/*
 * Models a menu input whose output is the trinket of the row at SelectedIndex. Prompt and rows are
 * fixed, and the index can be changed after construction. Whether an empty option exists and
 * whether it may be chosen are read from the template, and such an empty option is treated as row
 * 0. Packing stores the index as text and the rows in list order, so the restored index points at
 * the same row.
 */
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Text;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class MenuSelectionItem : InputInteractionItem, ICanBePacked
    {
        string prompt;
        string emptyOptionText;
        List<MenuRow> rows;
        int selectedIndex;

        public MenuSelectionItem(MenuSelectionItemTemplate template, string prompt, List<MenuRow> rows, int selectedIndex, IInteractionItemHabitat habitat) : base(template, habitat)
        {
            Prompt = prompt;
            Rows = rows;
            SelectedIndex = selectedIndex;
        }

        public new MenuSelectionItemTemplate Template
        {
            get { return (MenuSelectionItemTemplate) base.Template; }
        }

        public string Prompt
        {
            get { return prompt; }
            private set { prompt = value; }
        }

        public bool HasEmptyOption
        {
            get { return Template.HasEmptyOption; }
        }

        public bool AllowEmptyOption
        {
            get { return Template.AllowEmptyOption; }
        }

        public string EmptyOptionText
        {
            get { return emptyOptionText; }
            private set { emptyOptionText = value; }
        }

        public string KeyFieldId
        {
            get { return Template.KeyFieldId; }
        }

        public List<MenuRow> Rows
        {
            get { return rows; }
            private set { rows = value; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { selectedIndex = value; }
        }

        protected override Trinket ToTrinket(ITrinketSpace trinkets, IExecutionContext context)
        {
            // The index is not range-checked; a negative value or one past the end of Rows throws
            // here.
            return Rows[SelectedIndex].Value;
        }

        public override bool IsOutputAcceptable
        {
            get
            {
                // With an empty option that may not be chosen, index 0 is rejected: SelectedIndex
                // 0 gives false and 2 gives true. Every other template setting accepts any index.
                if (!AllowEmptyOption && HasEmptyOption)
                    return SelectedIndex > 0;

                return true;
            }
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedMenuSelectionItem
            {
                Prompt = Prompt,
                SelectedIndex = SelectedIndex.ToString(),
                Rows = Packer.PackMany(Rows.Cast<ICanBePacked>(), packingContext)
            }.WithParent(base.Pack(packingContext));
        }

        public MenuSelectionItem(PackedMenuSelectionItem packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
            Prompt = packed.Prompt;
            Rows = Unpacker.UnpackMany<MenuRow>(packed.Rows, packingContext).ToList();
            SelectedIndex = int.Parse(packed.SelectedIndex);
        }
    }
}
