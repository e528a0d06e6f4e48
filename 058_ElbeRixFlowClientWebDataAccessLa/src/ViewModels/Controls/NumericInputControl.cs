/*
 * Numeric input view model; Value is a nullable decimal, so an empty field can be held as null,
 * alongside an AllowEmpty flag.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    public class NumericInputControl : WebBaseControl
    {
        public Decimal? Value { get; set; }
        public bool AllowEmpty { get; set; }
    }
}
