/*
 * Converts a numeric grid column to and from JSON, storing a display format and a scannable flag
 * after the input column properties that InputColumnTemplateAbstractConverter handles. Reading
 * accepts both tagged and untagged data. When a version tag is found, the parent is read next;
 * when the parent appears in place of the tag, the data is treated as layout 1. The resulting
 * layout number then selects which numeric properties are read.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid
{
  public class NumericColumnTemplateTypeConverter : IJsonTypeConverter
  {
    #region Private Fields

    private const int VERSION = 2;
    private const string DISPLAY_FORMAT = "df";
    private const string SCANNABLE = "sn";

    #endregion

    /// <inheritdoc />
    public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context) {
      int version = 0;
      InputColumnTemplateContainer parent = null!;
      // Left holds the tag when one was read, and Right holds the pending parent read when the tag
      // was absent. If neither has a value, version stays 0 and the switch throws.
      var versionOrParent = reader.ReadVersionTagOrParent(() =>
        new InputColumnTemplateAbstractConverter().FromJson(reader, context));

      if (versionOrParent.Left().TryGetValue(out var readVersion)) {
        version = readVersion;
        parent =
          await reader.ReadParentAsync<InputColumnTemplateContainer>(() =>
            new InputColumnTemplateAbstractConverter().FromJson(reader, context));
      } else if (versionOrParent.Right().TryGetValue(out var readParent)) {
// A bug in first version of this type meant the version tag is missing.
        version = 1;
        parent = await readParent;
      }

      switch (version) {
        case 1:
          return FromJsonV1(reader, context, parent);
        case 2:
          return FromJsonV2(reader, context, parent);
        default:
          throw new ProgrammerSanityException("Version has not been implemented");
      }
    }

    private NumericColumnTemplate FromJsonV1(IJsonReader reader, PackingContext context, InputColumnTemplateContainer parent) {
      var displayFormat = reader.ReadStringProperty(DISPLAY_FORMAT);
      // Layout 1 has no scannable key, so false is used.
      return new NumericColumnTemplate(displayFormat, false, parent);
    }
    private NumericColumnTemplate FromJsonV2(IJsonReader reader, PackingContext context, InputColumnTemplateContainer parent) {
      var displayFormat = reader.ReadStringProperty(DISPLAY_FORMAT);
      var scannable = reader.ReadBoolProperty(SCANNABLE);
      return new NumericColumnTemplate(displayFormat, scannable, parent);
    }

    /// <inheritdoc />
    public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context) {
      var computedColumnTemplate = (NumericColumnTemplate)canBeParsed;
      // ToJson always writes a tag, so data it produces takes the Left branch on read and is
      // handled as layout 2.
      writer.WriteVersionTag(VERSION);
      await writer.WriteParentAsync(() =>
        new InputColumnTemplateAbstractConverter().ToJson(computedColumnTemplate, writer, context));
      writer.WriteStringProperty(DISPLAY_FORMAT, computedColumnTemplate.DisplayFormat);
      writer.WriteBoolProperty(SCANNABLE, computedColumnTemplate.Scannable);
    }
  }
}
