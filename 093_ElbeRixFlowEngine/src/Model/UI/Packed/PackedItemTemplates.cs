/*
 * Gives the stored (packed) shape of the UI item and sub-task templates. Every setting is a
 * Framework.Serialization wrapper property with a public getter and setter, such as PackedString,
 * PackedBoolean, PackedList, PackedDictionary, PackedObject or a nested PackingContainer. Each
 * class names in its PackingContainer<T> generic argument the packed type of the level above it.
 * This forms chains such as calendar to grid to input interaction to interaction, whose root
 * PackedInteractionItemTemplate uses the non-generic PackingContainer. The typed containers repeat
 * these chains as Parent links, and many values kept as text here are typed there as Guid, int,
 * enum, VariableUsage or TemplateString.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	/// <summary>
	/// Two-option input at the input-interaction level. Each option has its own value container and
	/// text container, and there is one shared default value container; RefuseOptionOne is the only
	/// plain flag.
	/// </summary>
	public class PackedBinaryOptionInputItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer OptionOneValue
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer OptionTwoValue
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean RefuseOptionOne
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer DefaultValue
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer OptionOneText
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer OptionTwoText
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Calendar level whose generic argument is the grid level, so it chains through
	/// PackedGridItemTemplate and PackedInputInteractionItemTemplate to the interaction root. The
	/// four expression fields and three date fields are nested containers, while
	/// StylingTrinketNames is a plain List&lt;string&gt; wrapped in a PackedObject.
	/// </summary>
	public class PackedCalendarItemTemplate : Framework.Serialization.PackingContainer<PackedGridItemTemplate>
	{

		public Framework.Serialization.PackingContainer UnderliningExpression
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer StarringExpression
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer BlockedDaysExpression
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer ReadOnlyDaysExpression
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer StartDate
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer EndDate
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer SelectedDate
		{
			get;
			set;
		}

		public Framework.Serialization.PackedObject<List<string>> StylingTrinketNames
		{
			get;
			set;
		}
		
		public Framework.Serialization.PackingContainer LargeText 
		{ 
			get;
			set; 
		}

		public Framework.Serialization.PackingContainer SmallText
		{
			get;
			set;
		}

		public Framework.Serialization.PackedList Blurbs
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Carries only a prompt container beyond its chain to the input-interaction level; the file
	/// box template further down has the same shape.
	/// </summary>
	public class PackedCameraInputItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer Prompt
		{
			get;
			set;
		}
	}

	public class PackedCheckBoxItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer Prompt
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean MustBeChecked
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer DefaultValue
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Sub-task level chaining to PackedOutputSubTaskTemplate rather than to an interaction item.
	/// StartVariableMappings is a PackedDictionary and PreBlurbTemplates a PackedList, while
	/// Source, CurrentRowName and UniqueIdColumn are plain strings instead of nested containers.
	/// </summary>
	public class PackedCheckListSubTaskTemplate : Framework.Serialization.PackingContainer<PackedOutputSubTaskTemplate>
	{
		public Framework.Serialization.PackedDictionary StartVariableMappings
		{
			get;
			set;
		}

		public Framework.Serialization.PackedList PreBlurbTemplates
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean AllowAdd
		{
			get;
			set;
		}

		public Framework.Serialization.PackedString Source
		{
			get;
			set;
		}
		public Framework.Serialization.PackedString CurrentRowName
		{
			get;
			set;
		}

		public Framework.Serialization.PackedString UniqueIdColumn
		{
			get;
			set;
		}

		/// <summary>
		/// Stored by enum name, like the other enum values in these stored forms.
		/// </summary>
		public Framework.Serialization.PackedString ReloadMergeStrategy
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Prompt and DefaultValue are nested containers, and AllowEmpty is the only flag.
	/// </summary>
	public class PackedDatePickerItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer Prompt
		{
			get;
			set;
		}
		public Framework.Serialization.PackingContainer DefaultValue
		{
			get;
			set;
		}
		public Framework.Serialization.PackedBoolean AllowEmpty
		{
			get;
			set;
		}
	}

	public class PackedFileBoxItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer Prompt
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Packed side of FileGalleryItemTemplateContainer. UploadMode and TargetImageSize are text
	/// here but FileGalleryUploadMode and ImageSizeMode values there. AllowedSuffixes is a
	/// List&lt;string&gt; where the container holds a string[], and Group is a nested container
	/// where the container holds a TemplateString.
	/// </summary>
	public class PackedFileGalleryInputItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer Prompt
		{
			get;
			set;
		}

		public Framework.Serialization.PackedString UploadMode
		{
			get;
			set;
		}
		public Framework.Serialization.PackedString Source
		{
			get;
			set;
		}

		public Framework.Serialization.PackedObject<List<string>> AllowedSuffixes
		{
			get;
			set;
		}

		public Framework.Serialization.PackedString TargetImageSize
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean AutoShow
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer Group
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Grid level that the calendar template chains to. WriteOrder is a list of Guid values and the
	/// two trinket name lists are List&lt;string&gt;, each wrapped in a PackedObject. The five
	/// flags are separate PackedBoolean values, and ColumnTemplates is a PackedList whose element
	/// type this property type does not fix.
	/// </summary>
	public class PackedGridItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackedString Source
		{
			get;
			set;
		}
		
		public Framework.Serialization.PackingContainer Prompt
		{
			get;
			set;
		}

		public Framework.Serialization.PackedList ColumnTemplates
		{
			get;
			set;
		}

		public Framework.Serialization.PackedObject<List<Guid>> WriteOrder
		{
			get;
			set;
		}

		public Framework.Serialization.PackedObject<List<string>> KeeperTrinketNames
		{
			get;
			set;
		}

		public Framework.Serialization.PackedObject<List<string>> ExtraTrinketNames
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean AllowAdd
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean AllowDelete
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean IsSelectable
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean MultiSelect
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean UseChangeTracking
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer ItemStyleTemplate
		{
			get;
			set;
		}
	}

	public class PackedHeaderItemTemplate : Framework.Serialization.PackingContainer<PackedInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer TextTemplate
		{
			get;
			set;
		}
	}

	/// <summary>
	/// ItemImageTemplate and DefaultSelectionExpression are plain strings here, while
	/// ImageSelectionItemTemplateContainer holds them as TemplateString values.
	/// </summary>
	public class PackedImageSelectionItemTemplate : Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
	{
		public Framework.Serialization.PackedString Source
		{
			get;
			set;
		}

		public Framework.Serialization.PackedBoolean Multiselect
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer ItemTextTemplate
		{
			get;
			set;
		}

		public Framework.Serialization.PackedString ItemImageTemplate
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer Prompt
		{
			get;
			set;
		}
		
		public Framework.Serialization.PackedString DefaultSelectionExpression
		{
			get;
			set;
		}
	}

	public class PackedImageViewerItemTemplate : Framework.Serialization.PackingContainer<PackedInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer URI
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Middle level for the templates above that name it as their generic argument. It adds only
	/// OutputVariableName and chains on to the interaction root.
	/// </summary>
	public class PackedInputInteractionItemTemplate : Framework.Serialization.PackingContainer<PackedInteractionItemTemplate>
	{
		public Framework.Serialization.PackedString OutputVariableName
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Root of the item chains, deriving from the non-generic PackingContainer. Identity and
	/// LayoutRow are kept as strings here, while InteractionItemTemplateContainer holds them as a
	/// Guid and an int.
	/// </summary>
	public class PackedInteractionItemTemplate : Framework.Serialization.PackingContainer
	{
		public Framework.Serialization.PackedString Identity
		{
			get;
			set;
		}
		
		public Framework.Serialization.PackedString LayoutRow
		{
			get;
			set;
		}

		/// <summary>
		/// The hide condition is stored as its template text; data packed without it reads as
		/// never hidden.
		/// </summary>
		public Framework.Serialization.PackedString ConditionToHide
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Declares no fields of its own, so its packed content is only what
	/// PackingContainer&lt;PackedOutputSubTaskTemplate&gt; provides.
	/// </summary>
	public class PackedItemCreationSubTaskTemplate : Framework.Serialization.PackingContainer<PackedOutputSubTaskTemplate>
	{
		
	}
	

	/// <summary>
	/// LargeText, SmallText and URI are nested containers, while Type is the text form of the
	/// LinkType that LinkItemTemplateContainer holds.
	/// </summary>
	public class PackedLinkItemTemplate : Framework.Serialization.PackingContainer<PackedInteractionItemTemplate>
	{
		public Framework.Serialization.PackingContainer LargeText
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer SmallText
		{
			get;
			set;
		}

		public Framework.Serialization.PackingContainer URI
		{
			get;
			set;
		}
		public Framework.Serialization.PackedString Type
		{
			get;
			set;
		}
	}
}
