/*
 * Exercises three JSON paths. The first is a Json.NET serializer that writes type names, so a
 * member typed Pet comes back as a Dog. The second is BcSerializer round-tripping BcObject graphs
 * with polymorphic and nested shape types, and migrating from an older version. The third is
 * manual IJsonTypeConverter output read back through PackedDocument. The model classes give these
 * paths a polymorphic member, a nested type, a version of 2 and a converter that writes its own
 * type recursively.
 */
using System.Text;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Json.BackwordCompatibility;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;

namespace Framework.Tests.Json
{
    public class Pet { public string Name { get; set; } }
    public class Dog : Pet { }
    public class Owner
    {
        public Pet Pet { get; set; }
        public Dictionary<string, int> Visits { get; set; }
    }

    public abstract class Shape : BcObject
    {
        /// <summary>
        /// Any shape that needs migration throws here, so the tests feed only current-version
        /// shapes.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotSupportedException();
    }

    public class Circle : Shape { public double Radius { get; set; } }

    /// <summary>
    /// Square is nested in Plan, so its full type name carries the '+' nesting mark that the
    /// nested-type round trip has to keep.
    /// </summary>
    public class Plan { public class Square : Shape { public double Side { get; set; } } }

    public class Drawing : BcObject
    {
        /// <summary>
        /// At Version 2, input that carries no version is read as older and built by
        /// GetFromPreviousVersion.
        /// </summary>
        public Drawing() { Version = 2; }
        public string Title { get; set; }
        public List<Shape> Shapes { get; set; }
        /// <summary>
        /// The title records the version that was read, so the migration test can see which version
        /// came in.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => new Drawing { Title = "v" + jObject.BcVersion() };
    }

    public class Note : ITypeConvertable
    {
        public string Text;
        public string[] Lines;
        public Note Reply;
    }

    public class NoteConverter : IJsonTypeConverter
    {
        /// <summary>
        /// Writes a version tag and then the keys t, l and r in that order; FromJson asserts the
        /// same tag and reads the same keys, so both sides must change together.
        /// </summary>
        public ValueTask ToJson(ITypeConvertable obj, IJsonWriter writer, PackingContext context)
        {
            var note = (Note) obj;
            writer.WriteVersionTag(1);
            writer.WriteStringProperty("t", note.Text);
            writer.WriteSerializedObject("l", note.Lines, context);
            // Reply can be null, as the inner reply's own Reply is, and it reads back as null.
            return writer.WriteObject("r", note.Reply, context);
        }

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(1);
            return new Note
            {
                Text = reader.ReadStringProperty("t"),
                Lines = reader.ReadSerializedObject<string[]>("l", context),
                Reply = (Note) await reader.ReadObject("r", context)
            };
        }
    }

    public class JsonTests
    {
        [Fact]
        public void SerializerRoundTripsGraphWithPolymorphicMember()
        {
            // The json is expected to contain ', mscorlib', so the written type names include an
            // assembly part in that form.
            ISerializer serializer = new JsonDotNetSerializerWithObjectTypeNameHandling();

            var json = serializer.Serialize(new Owner { Pet = new Dog { Name = "Rex" }, Visits = new() { ["vet"] = 2 } });
            var owner = serializer.Deserialize<Owner>(json);

            Assert.Contains(", mscorlib", json);
            // The member is declared as Pet, so getting a Dog back depends on the type name
            // written into the json.
            Assert.Equal("Rex", Assert.IsType<Dog>(owner.Pet).Name);
            Assert.Equal(2, owner.Visits["vet"]);
        }

        [Fact]
        public void BcSerializerRoundTripsGraphWithPolymorphicMember()
        {
            var json = BcSerializer.Serialize(new Drawing { Title = "plan", Shapes = new List<Shape> { new Circle { Radius = 2 } } });

            var drawing = BcSerializer.Deserialize<Drawing>(json);

            Assert.Equal("plan", drawing.Title);
            // Shapes is a List<Shape>, so the Circle's type has to travel in the json for Radius
            // to come back.
            Assert.Equal(2, Assert.IsType<Circle>(Assert.Single(drawing.Shapes)).Radius);
        }

        [Fact]
        public void BcSerializerRoundTripsNestedTypeThroughPolymorphicMember()
        {
            var json = BcSerializer.Serialize(new Drawing { Shapes = new List<Shape> { new Plan.Square { Side = 3 } } });

            Assert.Equal(3, Assert.IsType<Plan.Square>(Assert.Single(BcSerializer.Deserialize<Drawing>(json).Shapes)).Side);
        }

        [Fact]
        public void BcSerializerReadsOlderVersionThroughGetFromPreviousVersion()
        {
            // '{}' carries no version, which BcVersion reports as 1, so GetFromPreviousVersion
            // runs and sets Title to "v1".
            Assert.Equal("v1", BcSerializer.Deserialize<Drawing>("{}").Title);
        }

        [Fact]
        public async Task ManualConvertersRoundTripThroughPackedDocument()
        {
            var resolver = new ElbeRix.Framework.Json.Manual.JsonTypeConverterResolver();
            // The resolver knows only Note, so the root and the nested reply both go through
            // NoteConverter.
            resolver.RegisterTypeConverter(typeof(Note), new NoteConverter());
            var context = new PackingContext(new JsonDotNetWriter(), resolver, null);
            // The line holds a quote and a backslash, so escaping is checked on both the write
            // side and the read side.
            var note = new Note { Text = "hi", Lines = new[] { "\"a\\b" }, Reply = new Note { Text = "re" } };

            // PackedDocument.Read gets the manual output with an '@' in front, and its callback
            // hands each type name to the resolver for the matching converter.
            var data = "@" + await context.Writer.WriteManual(note, context);
            var read = (Note) await PackedDocument.Read<ITypeConvertable>(new MemoryStream(Encoding.UTF8.GetBytes(data)), Encoding.UTF8, context,
                (typeName, reader, ctx) => ctx.TypeConverterResolver.ResolveTypeConverter(typeName).FromJson(reader, ctx));

            Assert.Equal(("hi", "\"a\\b", "re", null), (read.Text, read.Lines[0], read.Reply.Text, read.Reply.Reply));
        }
    }
}
