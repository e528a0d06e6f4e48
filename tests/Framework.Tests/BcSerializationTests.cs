/*
 * Tests two backward-compatible JSON serializers, each in its own namespace with its own Shape,
 * Circle and Drawing types. In Bc101, BcObject types carry a version, and reading stored data of
 * an older version goes through GetFromPreviousVersion. Polymorphic list members and nested types
 * must round-trip there, and a stored type that is not a Shape must be refused. In Bc063, a
 * converter attribute on the base type handles the polymorphism for a plain Drawing, with the same
 * round trip and refusal.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Framework.Tests.Bc101
{
    using Elberix.Framework.Serialization.BackwardCompatibility;

    public abstract class Shape : BcObject
    {
        /// <summary>
        /// Shapes have no earlier version here, so being asked to upgrade one throws.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotSupportedException();
    }

    public class Circle : Shape
    {
        public double Radius { get; set; }
    }

    public class DrawingVer1 : BcObject
    {
        public DrawingVer1()
        {
            // Describes the version 1 layout, with Name where Drawing has Title; it is only used
            // to read such data.
            Version = 1;
        }

        public string Name { get; set; }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotSupportedException();
    }

    public class Drawing : BcObject
    {
        public Drawing()
        {
            // A drawing read from version 1 data still ends up with this version.
            Version = 2;
        }

        public string Title { get; set; }
        public List<Shape> Shapes { get; set; }

        /// <summary>
        /// Called for stored data whose version is below 2. The JSON is read as DrawingVer1 and its
        /// Name becomes Title, so {"BcVersion":1,"Name":"old"} gives Title "old".
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
            => new Drawing { Title = BcSerializer.DeserializeArchive<DrawingVer1>(jObject).Name };
    }

    public static class Plan
    {
        /// <summary>
        /// A nested type, so its reflection name includes the enclosing class, and the stored type
        /// name must survive that.
        /// </summary>
        public class Square : Shape
        {
            public double Side { get; set; }
        }
    }

    public class BcSerializationTests
    {
        [Fact]
        public void RoundTripsGraphWithPolymorphicMember()
        {
            var json = BcSerializer.Serialize(new Drawing { Title = "plan", Shapes = new List<Shape> { new Circle { Radius = 2 } } });

            var drawing = BcSerializer.Deserialize<Drawing>(json);

            // The element's concrete type is recorded so it can be rebuilt as a Circle.
            Assert.Contains("\"$type\"", json);
            Assert.Equal("plan", drawing.Title);
            Assert.Equal(2, Assert.IsType<Circle>(Assert.Single(drawing.Shapes)).Radius);
        }

        [Fact]
        public void RoundTripsNestedTypeThroughPolymorphicMember()
        {
            var json = BcSerializer.Serialize(new Drawing { Shapes = new List<Shape> { new Plan.Square { Side = 3 } } });

            Assert.Equal(3, Assert.IsType<Plan.Square>(Assert.Single(BcSerializer.Deserialize<Drawing>(json).Shapes)).Side);
        }

        [Fact]
        public void OlderVersionIsReadThroughGetFromPreviousVersion()
        {
            var drawing = BcSerializer.Deserialize<Drawing>("{\"BcVersion\":1,\"Name\":\"old\"}");

            Assert.Equal(("old", 2), (drawing.Title, drawing.Version));
        }

        [Fact]
        public void StoredTypeOutsideTheDeclaredBaseIsRejected()
        {
            // The element names Drawing, which is not a Shape, so the serializer must throw rather
            // than build it.
            var json = $"{{\"BcVersion\":2,\"Shapes\":[{{\"BcTypeFullName\":\"{typeof(Drawing).FullName}\",\"BcAssemblyName\":\"{typeof(Drawing).Assembly.GetName().Name}\"}}]}}";

            Assert.Throws<InvalidOperationException>(() => BcSerializer.Deserialize<Drawing>(json));
        }
    }
}

namespace Framework.Tests.Bc063
{
    using ElbeRix.BcJsonSerialization;

    /// <summary>
    /// The converter handles every Shape-typed member, so Drawing here needs no base class.
    /// </summary>
    [JsonConverter(typeof(BcJsonConverter<Shape>))]
    public abstract class Shape : BcObject
    {
        public override ZalsaZoSerializable GetFromPreviousVersion(JObject jObject) => throw new NotSupportedException();
    }

    public class Circle : Shape
    {
        public double Radius { get; set; }
    }

    public class Drawing
    {
        public string Title { get; set; }
        public List<Shape> Shapes { get; set; }
    }

    public class BcSerializationTests
    {
        /// <summary>
        /// Reads through the shared serializer instance, so the converter attribute on Shape
        /// applies.
        /// </summary>
        private static Drawing Read(string json) => BcSerializer.Instance.Deserialize<Drawing>(new JsonTextReader(new StringReader(json)));

        [Fact]
        public void RoundTripsGraphWithPolymorphicMember()
        {
            var writer = new StringWriter();
            BcSerializer.Instance.Serialize(writer, new Drawing { Title = "plan", Shapes = new List<Shape> { new Circle { Radius = 2 } } });

            var drawing = Read(writer.ToString());

            Assert.Equal("plan", drawing.Title);
            Assert.Equal(2, Assert.IsType<Circle>(Assert.Single(drawing.Shapes)).Radius);
        }

        [Fact]
        public void StoredTypeOutsideTheConvertedBaseIsRejected()
        {
            var json = $"{{\"Shapes\":[{{\"BcTypeFullName\":\"{typeof(Drawing).FullName}\",\"BcAssemblyName\":\"{typeof(Drawing).Assembly.GetName().Name}\"}}]}}";

            Assert.Throws<InvalidOperationException>(() => Read(json));
        }
    }
}
