/*
 * Round-trips ICanBePacked objects through a PackingKit built by reflection over this assembly.
 * Pack turns each object into a PackingContainer, PackAndWrite writes it as JSON, and
 * ReadAndUnpack reads it back and calls the constructor that takes the packed form and a
 * PackingContext. The tests cover a lane whose steps must link back to it, a bool held in a
 * PackedObject, and scope cleanup when a scoped body throws.
 */
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Reflection;

namespace Framework.Tests;

public class PackingTests
{
    public class PackedLane : PackingContainer
    {
        public PackedString Name { get; set; }
        public PackedList Steps { get; set; }
    }

    public class PackedStep : PackingContainer
    {
        public PackedString Label { get; set; }
    }

    // Mirrors 093's Workflow/DecisionStep: children are unpacked with the parent pushed, and
    // read it back from the context in a queued callback.
    public class Lane : ICanBePacked
    {
        public string Name;
        public List<Step> Steps = new();

        public Lane(string name) => Name = name;

        /// <summary>
        /// packed.Name goes into a string through an implicit conversion from PackedString.
        /// </summary>
        public Lane(PackedLane packed, PackingContext context)
        {
            Name = packed.Name;
            // The lane passes itself as the parent while it is still under construction; Name is
            // already set at that point, but Steps fills only when UnpackMany returns.
            Steps.AddRange(Unpacker.UnpackMany<Step, Lane>(packed.Steps, context, this));
        }

        public PackingContainer Pack(PackingContext packingContext) => new PackedLane
        {
            Name = Name,
            Steps = Packer.PackMany(Steps.Cast<ICanBePacked>(), packingContext)
        };
    }

    public class Step : ICanBePacked
    {
        public string Label;
        public Lane Lane;

        public Step(string label) => Label = label;

        public Step(PackedStep packed, PackingContext context)
        {
            Label = packed.Label;
            context.Queue(() => Lane = context.Peek<Lane>());
        }

        /// <summary>
        /// Only Label is packed; the back-reference is restored during unpacking, so the packed
        /// form has no lane-to-step-to-lane loop.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext) => new PackedStep { Label = Label };
    }

    public class PackedFlag : PackingContainer
    {
        public PackedObject<bool> On { get; set; }
    }

    public class Flag : ICanBePacked
    {
        public bool On;

        public Flag(bool on) => On = on;

        /// <summary>
        /// packed.On goes into a bool through an implicit conversion from PackedObject&lt;bool&gt;.
        /// </summary>
        public Flag(PackedFlag packed, PackingContext context) => On = packed.On;

        public PackingContainer Pack(PackingContext packingContext) => new PackedFlag { On = On };
    }

    /// <summary>
    /// Each call builds a new kit, so packing and reading in one test use separate kit instances,
    /// and only the JSON text passes between them.
    /// </summary>
    private static PackingKit Kit() => new PackingKit(
        new ReflectionFormatter(typeof(PackingTests).Assembly), new JsonDotNetWriter(),
        new ReflectionTypeResolver(), new JsonTypeConverterResolver());

    [Fact]
    public void PacksWritesReadsAndUnpacksWithParentContext()
    {
        var lane = new Lane("main") { Steps = { new Step("a"), new Step("b") } };

        var json = Kit().PackAndWrite(lane);
        var read = Kit().ReadAndUnpack<Lane>(json);

        Assert.Equal("main", read.Name);
        Assert.Equal(new[] { "a", "b" }, read.Steps.Select(s => s.Label));
        // Assert.Same, not equality: each step must hold the very lane object that ReadAndUnpack
        // returned.
        Assert.All(read.Steps, s => Assert.Same(read, s.Lane));
    }

    [Fact]
    public void WritesAndReadsADefaultSerializedValue()
    {
        var read = Kit().ReadAndUnpack<Flag>(Kit().PackAndWrite(new Flag(true)));

        Assert.True(read.On);
    }

    [Fact]
    public async Task WithScopeAsyncPopsTheScopeWhenTheBodyThrows()
    {
        var context = Kit().CreatePackingContext();

        await Assert.ThrowsAsync<InvalidOperationException>(async () =>
            await context.WithScopeAsync("scope", () => throw new InvalidOperationException()));

        // TryPeek answering its own argument 'none' is the sign that the 'scope' entry was popped
        // despite the exception.
        Assert.Equal("none", context.TryPeek("none"));
    }
}
