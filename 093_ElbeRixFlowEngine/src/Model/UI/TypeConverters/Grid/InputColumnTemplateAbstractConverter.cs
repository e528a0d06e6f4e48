/*
 * Reads and writes the properties shared by input grid columns, layered over the general grid
 * column properties that GridColumnTemplateAbstractConverter handles. It does not implement
 * IJsonTypeConverter; the column converters call its FromJson and ToJson to handle their parent
 * section. Both directions handle the version tag first, then the grid column parent, then the
 * input column fields, so the read and write orders must stay aligned.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid
{
  public class InputColumnTemplateAbstractConverter
  {
    #region Private Fields

    /// <summary>
    /// ToJson writes this tag. Layout 2 differs from layout 1 only by the reload strategy key.
    /// </summary>
    private const int VERSION = 2;
    private const string IS_EDITABLE = "ie";
    private const string IS_EDITABLE_FOR_NEW = "iefn";
    private const string SOURCE_COLUMN_OR_NULL = "scon";
    private const string DEFAULT_VALUE = "dv";
    private const string RELOAD_STRATEGY_NAME = "rs";

    #endregion

    public async ValueTask<InputColumnTemplateContainer> FromJson(IJsonReader reader, PackingContext context) {
      var version = reader.ReadVersionTag();

      switch (version) {
        case 1:
          return await FromJsonV1(reader, context);
        case 2:
          return await FromJsonV2(reader, context);
      }
      // Reached for any tag other than 1 or 2, because both known cases return from inside the
      // switch.
      throw new ProgrammerSanityException($"Unknown version {version}");
    }

    private async ValueTask<InputColumnTemplateContainer> FromJsonV1(IJsonReader reader, PackingContext context) {
      var parent = await reader.ReadParentAsync<GridColumnTemplateContainer>(() =>
        new GridColumnTemplateAbstractConverter().FromJson(reader, context));
      var isEditable = reader.ReadBoolProperty(IS_EDITABLE);
      var isEditableForNew = reader.ReadBoolProperty(IS_EDITABLE_FOR_NEW);
      var sourceColumnOrNull = reader.ReadStringProperty(SOURCE_COLUMN_OR_NULL);
      var defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE, context);
      // Layout 1 stores no reload strategy, so DiscardChanges is passed instead.
      return new InputColumnTemplateContainer(isEditable, isEditableForNew, sourceColumnOrNull, defaultValue, ReloadMergeStrategy.DiscardChanges, parent);
    }

    private async ValueTask<InputColumnTemplateContainer> FromJsonV2(IJsonReader reader, PackingContext context) {
      var parent = await reader.ReadParentAsync<GridColumnTemplateContainer>(() =>
        new GridColumnTemplateAbstractConverter().FromJson(reader, context));
      var isEditable = reader.ReadBoolProperty(IS_EDITABLE);
      var isEditableForNew = reader.ReadBoolProperty(IS_EDITABLE_FOR_NEW);
      var sourceColumnOrNull = reader.ReadStringProperty(SOURCE_COLUMN_OR_NULL);
      var defaultValue = await reader.ReadKnownObject<TemplateString>(DEFAULT_VALUE, context);
      // The strategy is stored as the enum's name, matching the ToString call in ToJson.
      var reloadMergeStrategy = reader.ReadStringProperty(RELOAD_STRATEGY_NAME).ToEnum<ReloadMergeStrategy>();
      return new InputColumnTemplateContainer(isEditable, isEditableForNew, sourceColumnOrNull, defaultValue, reloadMergeStrategy, parent);
    }

    public async ValueTask ToJson(InputColumnTemplate inputColumnTemplate, IJsonWriter writer, PackingContext context) {
      writer.WriteVersionTag(VERSION);
      await writer.WriteParentAsync(() => new GridColumnTemplateAbstractConverter().ToJson(inputColumnTemplate, writer, context));
      writer.WriteBoolProperty(IS_EDITABLE, inputColumnTemplate.IsEditable);
      writer.WriteBoolProperty(IS_EDITABLE_FOR_NEW, inputColumnTemplate.EditableForNew);
      // A null source column is written as a null string.
      writer.WriteStringProperty(SOURCE_COLUMN_OR_NULL, inputColumnTemplate.SourceColumnOrNull?.ToTypeAndPathString());
      // The default value is stored as its string form, converted to TemplateString, and both read
      // methods load it back as a TemplateString under the same key.
      await writer.WriteKnownObjectAsync(DEFAULT_VALUE, (TemplateString)inputColumnTemplate.DefaultValue?.ToString(), context);
      writer.WriteStringProperty(RELOAD_STRATEGY_NAME, inputColumnTemplate.ReloadMergeStrategy.ToString());
    }
  }
}
