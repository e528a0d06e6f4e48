/*
 * Marker attribute with no data; only its presence carries meaning.
 */
using System;

namespace ElbeRix.Framework.Attributes
{
    public class ApplicationPackageAttribute : Attribute
    {

    }
}
