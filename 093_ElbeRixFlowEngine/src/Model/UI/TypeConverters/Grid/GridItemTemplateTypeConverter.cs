/*
 * Converts a grid item template to and from JSON behind a version tag, reading any of three tagged
 * layouts but always writing layout 3. FromJson reads the tag and hands the reader to the matching
 * FromJsonV method. That method reads the grid's own properties in a fixed order, then the parent
 * interaction template's properties through InputInteractionItemTemplateAbstractConverter, and the
 * resulting container is wrapped in a GridItemTemplate. ToJson writes the same keys in the order
 * FromJsonV3 reads them, ending with the parent. Properties that an older layout lacks receive
 * fixed defaults.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid
{
  public class GridItemTemplateTypeConverter : IJsonTypeConverter
  {
    #region Private Fields

    /// <summary>
    /// ToJson writes this tag. Raising it needs a new case in FromJson and a matching FromJsonV
    /// method, and the existing cases must stay so that data tagged 1 or 2 still loads.
    /// </summary>
    private const int VERSION = 3;
    /// <summary>
    /// These short keys are the names stored in the JSON. Changing one makes values already written
    /// under that key unreadable, and each key must stay distinct within this converter.
    /// </summary>
    private const string PROMPT_PROPERTY_NAME = "p";
    private const string SOURCE_PROPERTY_NAME = "s";
    private const string COLUMN_TEMPLATES_PROPERTY_NAME = "c";
    private const string WRITE_ORDER_PROPERTY_NAME = "w";
    private const string KEEPER_TRINKET_NAMES_PROPERTY_NAME = "k";
    private const string EXTRA_TRINKET_NAMES_PROPERTY_NAME = "e";
    private const string ALLOW_ADD_PROPERTY_NAME = "a";
    private const string ALLOW_DELETE_PROPERTY_NAME = "d";
    private const string USE_CHANGE_TRACKING_PROPERTY_NAME = "u";
    private const string IS_SELECTABLE_PROPERTY_NAME = "i";
    private const string IS_ACCEPT_SELECT_PROPERTY_NAME = "as";
    private const string MULTI_SELECT_PROPERTY_NAME = "m";
    private const string ITEM_STYLE_PROPERTY_NAME = "y";
    private const string ROW_HEIGHT_PROPERTY_NAME = "rh";
    private const string IDENTIFIER_COLUMN_PROPERTY_NAME = "id";

    #endregion

    /// <inheritdoc />
    public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context) {
      var version = reader.ReadVersionTag();
      GridItemTemplateContainer container;

      // Data written by the current ToJson carries tag 3 and goes to FromJsonV3. Any tag other
      // than 1, 2 or 3 throws before any property is read.
      switch (version) {
        case 1:
          container = await FromJsonV1(reader, context);
          break;
        case 2:
          container = await FromJsonV2(reader, context);
          break;
        case 3:
          container = await FromJsonV3(reader, context);
          break;
        default:
          throw new ProgrammerSanityException("Version is not implemented.");
      }

      // Every layout produces the same container type, so the GridItemTemplate built here does not
      // depend on which version was read.
      return new GridItemTemplate(container, context);
    }

    private async ValueTask<GridItemTemplateContainer> FromJsonV1(IJsonReader reader, PackingContext context) {
      var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
      // A null or empty source string means no source, and only a non-empty string is parsed with
      // VariableUsage.ParseWithType. ToJson writes null when SourceOrNull is null, which reads
      // back as no source.
      var sourceString = reader.ReadStringProperty(SOURCE_PROPERTY_NAME);
      var sourceOrNull = !string.IsNullOrEmpty(sourceString) ?
        VariableUsage.ParseWithType(sourceString) :
        null;
      var columnTemplates = await reader.ReadMany<GridColumnTemplate>(COLUMN_TEMPLATES_PROPERTY_NAME, context);
      // Select is deferred, so Guid.Parse runs when the sequence is enumerated, not at this line.
      // A malformed entry throws a FormatException at that later point.
      var keyWriteOrder = reader.ReadStringArrayProperty(WRITE_ORDER_PROPERTY_NAME).Select(Guid.Parse);
      var keeperTrinketNames = reader.ReadStringArrayProperty(KEEPER_TRINKET_NAMES_PROPERTY_NAME);
      var extraTrinketNames = reader.ReadStringArrayProperty(EXTRA_TRINKET_NAMES_PROPERTY_NAME);
      var allowAdd = reader.ReadBoolProperty(ALLOW_ADD_PROPERTY_NAME);
      var allowDelete = reader.ReadBoolProperty(ALLOW_DELETE_PROPERTY_NAME);
      var useChangeTracking = reader.ReadBoolProperty(USE_CHANGE_TRACKING_PROPERTY_NAME);
      var isSelectable = reader.ReadBoolProperty(IS_SELECTABLE_PROPERTY_NAME);
      var multiSelect = reader.ReadBoolProperty(MULTI_SELECT_PROPERTY_NAME);
      var itemStyleTemplate = await reader.ReadKnownObject<TemplateString>(ITEM_STYLE_PROPERTY_NAME, context);
      
      // The parent is read after all grid properties, in the same position that ToJson writes it.
      var parent =
        await reader.ReadParentAsync<InputInteractionItemTemplateContainer>(() =>
          new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));

      // Layout 1 stores no row height, accept-on-select flag or identifier column. Medium, false
      // (passed positionally in the constructor call) and an empty name are used instead.
      var rowHeight = GridRowHeight.Medium;
      var identifierColumnName = "";

      return new GridItemTemplateContainer(
        prompt, 
        sourceOrNull, 
        columnTemplates, 
        keyWriteOrder, 
        keeperTrinketNames.ToArray(), 
        extraTrinketNames.ToArray(), 
        allowAdd,
        allowDelete,
        useChangeTracking,
        isSelectable, 
        multiSelect,
        false,
        itemStyleTemplate, 
        parent,
        rowHeight,
        identifierColumnName
      );
    }

    /// <summary>
    /// Layout 2 adds the accept-on-select flag and the row height to layout 1. The identifier
    /// column name is still absent and defaults to empty.
    /// </summary>
    private async ValueTask<GridItemTemplateContainer> FromJsonV2(IJsonReader reader, PackingContext context) {
      var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
      var sourceString = reader.ReadStringProperty(SOURCE_PROPERTY_NAME);
      var sourceOrNull = !string.IsNullOrEmpty(sourceString) ?
        VariableUsage.ParseWithType(sourceString) :
        null;
      var columnTemplates = await reader.ReadMany<GridColumnTemplate>(COLUMN_TEMPLATES_PROPERTY_NAME, context);
      var keyWriteOrder = reader.ReadStringArrayProperty(WRITE_ORDER_PROPERTY_NAME).Select(Guid.Parse);
      var keeperTrinketNames = reader.ReadStringArrayProperty(KEEPER_TRINKET_NAMES_PROPERTY_NAME);
      var extraTrinketNames = reader.ReadStringArrayProperty(EXTRA_TRINKET_NAMES_PROPERTY_NAME);
      var allowAdd = reader.ReadBoolProperty(ALLOW_ADD_PROPERTY_NAME);
      var allowDelete = reader.ReadBoolProperty(ALLOW_DELETE_PROPERTY_NAME);
      var useChangeTracking = reader.ReadBoolProperty(USE_CHANGE_TRACKING_PROPERTY_NAME);
      var isSelectable = reader.ReadBoolProperty(IS_SELECTABLE_PROPERTY_NAME);
      var multiSelect = reader.ReadBoolProperty(MULTI_SELECT_PROPERTY_NAME);
      var acceptOnSelect = reader.ReadBoolProperty(IS_ACCEPT_SELECT_PROPERTY_NAME);
      var itemStyleTemplate = await reader.ReadKnownObject<TemplateString>(ITEM_STYLE_PROPERTY_NAME, context);
      // The row height is stored as the enum's name string, which is the form ToJson produces with
      // ToString.
      var rowHeight = reader.ReadStringProperty(ROW_HEIGHT_PROPERTY_NAME).ToEnum<GridRowHeight>();
      var parent =
        await reader.ReadParentAsync<InputInteractionItemTemplateContainer>(() =>
          new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));

      var identifierColumnName = "";

      return new GridItemTemplateContainer(
        prompt,
        sourceOrNull,
        columnTemplates,
        keyWriteOrder,
        keeperTrinketNames.ToArray(),
        extraTrinketNames.ToArray(),
        allowAdd,
        allowDelete,
        useChangeTracking,
        isSelectable,
        multiSelect,
        acceptOnSelect,
        itemStyleTemplate,
        parent,
        rowHeight,
        identifierColumnName
      );
    }

    /// <summary>
    /// Reads exactly the keys ToJson writes, in the same order. Any change to ToJson's keys or
    /// order must be mirrored here.
    /// </summary>
    private async ValueTask<GridItemTemplateContainer> FromJsonV3(IJsonReader reader, PackingContext context) {
      var prompt = await reader.ReadKnownObject<LocalizedTemplateString>(PROMPT_PROPERTY_NAME, context);
      var sourceString = reader.ReadStringProperty(SOURCE_PROPERTY_NAME);
      var sourceOrNull = !string.IsNullOrEmpty(sourceString) ?
        VariableUsage.ParseWithType(sourceString) :
        null;
      var columnTemplates = await reader.ReadMany<GridColumnTemplate>(COLUMN_TEMPLATES_PROPERTY_NAME, context);
      var keyWriteOrder = reader.ReadStringArrayProperty(WRITE_ORDER_PROPERTY_NAME).Select(Guid.Parse);
      var keeperTrinketNames = reader.ReadStringArrayProperty(KEEPER_TRINKET_NAMES_PROPERTY_NAME);
      var extraTrinketNames = reader.ReadStringArrayProperty(EXTRA_TRINKET_NAMES_PROPERTY_NAME);
      var allowAdd = reader.ReadBoolProperty(ALLOW_ADD_PROPERTY_NAME);
      var allowDelete = reader.ReadBoolProperty(ALLOW_DELETE_PROPERTY_NAME);
      var useChangeTracking = reader.ReadBoolProperty(USE_CHANGE_TRACKING_PROPERTY_NAME);
      var isSelectable = reader.ReadBoolProperty(IS_SELECTABLE_PROPERTY_NAME);
      var multiSelect = reader.ReadBoolProperty(MULTI_SELECT_PROPERTY_NAME);
      var acceptOnSelect = reader.ReadBoolProperty(IS_ACCEPT_SELECT_PROPERTY_NAME);
      var itemStyleTemplate = await reader.ReadKnownObject<TemplateString>(ITEM_STYLE_PROPERTY_NAME, context);
      var rowHeight = reader.ReadStringProperty(ROW_HEIGHT_PROPERTY_NAME).ToEnum<GridRowHeight>();
      var identifierColumnName = reader.ReadStringProperty(IDENTIFIER_COLUMN_PROPERTY_NAME);
      var parent =
        await reader.ReadParentAsync<InputInteractionItemTemplateContainer>(() =>
          new InputInteractionItemTemplateAbstractConverter().FromJson(reader, context));

      return new GridItemTemplateContainer(
        prompt,
        sourceOrNull,
        columnTemplates,
        keyWriteOrder,
        keeperTrinketNames.ToArray(),
        extraTrinketNames.ToArray(),
        allowAdd,
        allowDelete,
        useChangeTracking,
        isSelectable,
        multiSelect,
        acceptOnSelect,
        itemStyleTemplate,
        parent,
        rowHeight,
        identifierColumnName
      );
    }

    /// <inheritdoc />
    public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context) {
      // This is a direct cast, so any other ITypeConvertable throws InvalidCastException before
      // anything is written.
      var template = (GridItemTemplate)canBeParsed;
      
      // The tag must come before every property, because FromJson reads it first to choose the
      // layout.
      writer.WriteVersionTag(VERSION);

      await writer.WriteKnownObjectAsync(PROMPT_PROPERTY_NAME, template!.Prompt, context);
      // A null source is written as a null string, which the reader treats as no source.
      writer.WriteStringProperty(SOURCE_PROPERTY_NAME, template.SourceOrNull?.ToTypeAndPathString());
      await writer.WriteMany(COLUMN_TEMPLATES_PROPERTY_NAME, template.ColumnTemplates.Cast<ITypeConvertable>(), context);
      // Column GUIDs are written as strings and parsed back with Guid.Parse on read.
      writer.WriteStringArrayProperty(
        WRITE_ORDER_PROPERTY_NAME,
        template.ColumnWriteOrder.Select(g => g.ToString()).ToArray()
      );
      writer.WriteStringArrayProperty(KEEPER_TRINKET_NAMES_PROPERTY_NAME, template.KeeperTrinketNames.ToArray());
      writer.WriteStringArrayProperty(EXTRA_TRINKET_NAMES_PROPERTY_NAME, template.ExtraTrinketNames.ToArray());
      writer.WriteBoolProperty(ALLOW_ADD_PROPERTY_NAME, template.AllowAdd);
      writer.WriteBoolProperty(ALLOW_DELETE_PROPERTY_NAME, template.AllowDelete);
      writer.WriteBoolProperty(USE_CHANGE_TRACKING_PROPERTY_NAME, template.UseChangeTracking);
      writer.WriteBoolProperty(IS_SELECTABLE_PROPERTY_NAME, template.IsSelectable);
      writer.WriteBoolProperty(MULTI_SELECT_PROPERTY_NAME, template.MultiSelect);
      writer.WriteBoolProperty(IS_ACCEPT_SELECT_PROPERTY_NAME, template.AcceptOnSelect);
      await writer.WriteKnownObjectAsync(ITEM_STYLE_PROPERTY_NAME, template.ItemStyleTemplate, context);
      writer.WriteStringProperty(ROW_HEIGHT_PROPERTY_NAME, template.RowHeight.ToString());
      writer.WriteStringProperty(IDENTIFIER_COLUMN_PROPERTY_NAME, template.IdentifierColumnName);
      // The parent has to be written last, because FromJsonV3 reads it after the identifier column
      // name.
      await writer.WriteParentAsync(() =>
        new InputInteractionItemTemplateAbstractConverter().ToJson(template, writer, context));
    }
  }
}
