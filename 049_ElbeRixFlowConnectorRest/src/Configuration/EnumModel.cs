/*
 * Holds a named, ordered list of enum member names as a serializable data contract and sets it up
 * for editing in a property grid. Two models are equal when their Name matches and their member
 * lists match in order. SetupForPropertyGrid builds an adapter over the tree node's model. It
 * replaces the member row with an ADD button plus a sub-adapter, and keeps the node's label in
 * step with Name. A new member is appended only after ValidateNewEnumItem accepts it, and the grid
 * adapter is then reassigned so the grid redraws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ClassBuilder;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// IsReference makes the serializer keep object identity, so a model referenced from several
    /// places is written once and restored as one shared instance.
    /// </summary>
    [DataContract(Namespace = @"http://elberix.se/connector/rest/1.1",
        IsReference = true)]
    public class EnumModel : IEquatable<EnumModel>, IExtensibleDataObject
    {
        [DataMember]
        [Category("General")]
        public string Name { get; set; }

        [DataMember]
        [Category("General")]
        [DisplayName("Members")]
        public List<string> EnumMembers { get; set; } = new List<string>();

        /// <summary>
        /// Shared placeholder with a null Name and an empty member list.
        /// </summary>
        public static EnumModel None = new EnumModel
        {
            EnumMembers = new List<string>()
        };

        /// <summary>
        /// Both member lists must be null, or hold the same strings in the same order, and the
        /// names must match by ordinal comparison; ["A","B"] and ["B","A"] are not equal.
        /// </summary>
        public bool Equals(EnumModel other)
        {
            if (other is null) return false;

            if (ReferenceEquals(this, other)) return true;

            if (EnumMembers == null && other.EnumMembers != null) return false;

            if (EnumMembers != null && other.EnumMembers == null) return false;

            if (EnumMembers != null && other.EnumMembers != null && !EnumMembers.SequenceEqual(other.EnumMembers))
                return false;

            return string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;

            if (ReferenceEquals(this, obj)) return true;

            // The exact runtime type check keeps a subclass instance from equalling a plain
            // EnumModel.
            if (obj.GetType() != GetType()) return false;

            return Equals((EnumModel)obj);
        }

        /// <summary>
        /// Every instance returns the same hash, so hashed collections tell models apart only
        /// through Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;

        }

        /// <summary>
        /// object.Equals handles null on either side before it calls the virtual Equals, so null ==
        /// null is true.
        /// </summary>
        public static bool operator ==(EnumModel left, EnumModel right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(EnumModel left, EnumModel right)
        {
            return !Equals(left, right);
        }

        #region IExtensibleDataObject Members

        /// <summary>
        /// Keeps data members the contract does not know about, so they survive a load and save
        /// round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        #endregion

        /// <summary>
        /// The adapter is built over enumModelTreeNode.Model, not over this instance, so the node's
        /// model is what gets edited.
        /// </summary>
        internal void SetupForPropertyGrid(AmazingPropertyGrid amazingPropertyGrid1, ConnectorProject currentProject, EnumModelTreeNode enumModelTreeNode)
        {

            var gridAdapter = new SortedReflectingPropertyGridAdapter(enumModelTreeNode.Model)
            {
                NameComparer =  new SortOrderComparer
                {
                    SortOrder =  new List<string>{ "Name" }
                }
            };
            gridAdapter.IgnoreProperties.Add(
                typeof(EnumModel).GetProperty(nameof(EnumModel.ExtensionData)));
            // For the EnumMembers row, the default editor is replaced by a panel with an ADD
            // button, and the members themselves are shown through an EnumModelAdapter
            // sub-adapter.
            gridAdapter.BeforeDisplayProperty += (sender, args) =>
            {
                if (args.PropertyInfo.Name == nameof(EnumModel.EnumMembers))
                {
                    var panel = ReusableControls.GetRowPanel();
                    var addButton = ReusableControls.GetEditButton();
                    addButton.Text = "ADD";
                    addButton.Click += (o, eventArgs) =>
                    {
                        // Existing members are wrapped as NewEnumItem so that the validator can
                        // compare the candidate against them.
                        var newItem = new NewEnumItem();
                        var items = enumModelTreeNode.Model.EnumMembers.Select(s => new NewEnumItem
                        {
                            Member = s,
                        }).ToList();

                        var itemGrid = new AmazingPropertyGrid();
                        itemGrid.PropertyGridAdapter = new ReflectingPropertyGridAdapter(newItem);
                        if (UISupport.ShowEditItemForm(newItem, items, "New member", itemGrid, ValidateNewEnumItem))
                        {
                            // Reassigning the adapter forces the grid to rebuild, so the new
                            // member appears.
                            enumModelTreeNode.Model.EnumMembers.Add(newItem.Member);
                            amazingPropertyGrid1.PropertyGridAdapter = gridAdapter;
                        }

                    };
                    // The callback reassigns the grid's current adapter to itself, which causes
                    // the same redraw after the sub-adapter changes the list.
                    args.SubAdapter = new EnumModelAdapter(enumModelTreeNode.Model, () =>
                    {
                        //refresh the grid
                        amazingPropertyGrid1.PropertyGridAdapter = amazingPropertyGrid1.PropertyGridAdapter;
                    });
                    panel.Controls.Add(addButton);
                    args.Control = panel;
                }
            };
            // nameof(Model.Name) yields the string "Name", so renaming the enum sets the tree
            // node's label to the new value's ToString.
            gridAdapter.RegisterForPropertyChangeNotification(nameof(Model.Name), o =>
                {
                    enumModelTreeNode.Text = o.ToString();

                }
            );
            amazingPropertyGrid1.PropertyGridAdapter = gridAdapter;
        }

        private class NewEnumItem
        {
            public string Member { get; set; }
        }

        /// <summary>
        /// Returns the message of every rule that fails. Duplicates are found by exact,
        /// case-sensitive string comparison, so "Red" and "red" can coexist.
        /// </summary>
        private static List<string> ValidateNewEnumItem(NewEnumItem item, List<NewEnumItem> list)
        {
            var errors = new List<string>();
            if (list.Any(aa => aa.Member == item.Member))
            {
                errors.Add("Enum already contains that member");
            }

            if (string.IsNullOrEmpty(item.Member))
            {
                errors.Add("Member cannot be empty");
            }

            if (!ConnectorProject.IsValidIdentifier(item.Member))
            {
                errors.Add("Invalid name");
            }


            return errors;
        }
    }
}
