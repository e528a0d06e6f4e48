/*
 * Converts a text grid column to and from JSON. Beyond the input column properties that
 * InputColumnTemplateAbstractConverter reads and writes, it stores only a scannable flag. Tagged
 * and untagged data are read the same way as in the numeric column converter: an untagged record
 * is read as layout 1 with a false flag, while layout 2 reads the flag after the parent.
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
  public class TextColumnTemplateTypeConverter : IJsonTypeConverter
  {
    #region Private Fields

    private const int VERSION = 2;
    private const string SCANNABLE = "st";

    #endregion

    /// <inheritdoc />
    public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context) {
      int version = 0;
      InputColumnTemplateContainer parent = null!;
      // If neither Left nor Right has a value, version remains 0 and the switch below throws.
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
          return FromJsonV1(parent);
        case 2:
          return FromJsonV2(reader, parent);
        default:
          throw new ProgrammerSanityException("Version has not been implemented");
      }
    }
    /// <summary>
    /// Layout 1 stores no scannable key, so nothing more is read from the reader.
    /// </summary>
    private TextColumnTemplate FromJsonV1(InputColumnTemplateContainer parent) => new TextColumnTemplate(false, parent);
    private TextColumnTemplate FromJsonV2(IJsonReader reader, InputColumnTemplateContainer parent) => 
      new TextColumnTemplate(reader.ReadBoolProperty(SCANNABLE), parent);

    /// <inheritdoc />
    public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context) {
      var computedColumnTemplate = (TextColumnTemplate)canBeParsed;
      writer.WriteVersionTag(VERSION);
      await writer.WriteParentAsync(() =>
        new InputColumnTemplateAbstractConverter().ToJson(computedColumnTemplate, writer, context));
      // The flag is written after the parent, which is where FromJsonV2 expects to read it.
      writer.WriteBoolProperty(SCANNABLE, computedColumnTemplate.Scannable);
    }
  }
}
