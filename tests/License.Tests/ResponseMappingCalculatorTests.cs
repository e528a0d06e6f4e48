/*
 * Checks that CalculateResponseMapping handles a BcObject type whose property has that same type,
 * mapping the type's full name to its Version of 2.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using ElbeRix.Flow.Home.Client;
using Microsoft.Extensions.Logging.Abstractions;

namespace License.Tests;

public class ResponseMappingCalculatorTests
{
    public class Node : BcObject
    {
        public Node() => Version = 2;

        public Node Next { get; set; }
    }

    [Fact]
    public void MapsATypeThatHoldsItself()
    {
        var mapping = new ResponseMappingCalculator(NullLogger.Instance)
            .CalculateResponseMapping(new List<ZalsaZoSerializable> { new Node() });

        Assert.Equal(2, mapping[new Node().TypeFullName]);
    }
}
