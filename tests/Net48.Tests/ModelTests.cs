/*
 * Compares REST connector models both by plain equality and by structure.
 */
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace Net48.Tests;

/// <summary>The REST connector's (049) model comparison, by which its import reuses a model already in the project.</summary>
public class ModelTests
{
    static ModelParameter Member(string name, Model model = null) =>
        new() { Name = name, ModelParameterType = model == null ? ModelParameterType.String : ModelParameterType.Object, Model = model };

    /// <summary>
    /// In each order, one nested model instance fills both the "home" and "work" members, and the
    /// orders differ only in the last member. Any comparison must therefore pass the repeated
    /// nested model to reach the difference.
    /// </summary>
    static Model Order(Model address, string last) =>
        new() { Name = "Order", Members = [Member("home", address), Member("work", address), Member(last)] };

    [Fact]
    public void ModelsDifferingAfterTwoMembersOfOneNestedModelAreNotEqual()
    {
        Model Address() => new() { Name = "Address", Members = [Member("street")] };
        var (order, other) = (Order(Address(), "name"), Order(Address(), "note"));
        Assert.False(order.Equals(other));
        Assert.False(order.StructureEquals(other));
        // Fresh Address instances with the same shape still compare as structurally equal.
        Assert.True(order.StructureEquals(Order(Address(), "name")));
    }
}
