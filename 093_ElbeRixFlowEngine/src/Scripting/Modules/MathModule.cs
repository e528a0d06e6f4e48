/*
 * Provides the script-visible "Math" module. Its twelve native functions each take one value,
 * convert it to a double, and apply a System.Math function or a fixed factor. Each then wraps the
 * result as a NumericTrinket. Register lazily creates one shared ModuleValue and binds it under
 * CodeName unless the scope already defines that name. Every call passes through two helpers:
 * ToDecimal maps NaN or missing numbers to 0.0, and ToValue maps a NaN result to NotANumber.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Scripting.Modules
{
    public class MathModule
    {
        static ModuleValue _singletonMathModule;

        public static string CodeName
        {
            get
            {
                return "Math";
            }
        }

        public static void Register(IMutableScope scope)
        {
            if (_singletonMathModule == null)
            {
                _singletonMathModule = new ModuleValue(new MathFunctions());
            }

            // An existing variable named "Math" in the scope is left in place, so repeated
            // Register calls add nothing.
            if (!scope.HasVariable(CodeName))
            {
                scope.AddVariable(CodeName, _singletonMathModule);
            }
        }

        class MathFunctions : NativeFunctionCollection
        {
            public MathFunctions()
            {
                // Every function shares the signature "(value) => $simple", so each handler reads
                // only args["value"].
                Register("Abs", "(value) => $simple", CalculateAbs);
                Register("Cos", "(value) => $simple", CalculateCos);
                Register("Acos", "(value) => $simple", CalculateAcos);
                Register("Cosh", "(value) => $simple", CalculateCosh);
                Register("Tan", "(value) => $simple", CalculateTan);
                Register("Atan", "(value) => $simple", CalculateAtan);
                Register("Tanh", "(value) => $simple", CalculateTanh);
                Register("Sin", "(value) => $simple", CalculateSin);
                Register("Asin", "(value) => $simple", CalculateAsin);
                Register("Sinh", "(value) => $simple", CalculateSinh);
                Register("ToDegrees", "(value) => $simple", ToDegrees);
                Register("ToRadians", "(value) => $simple", ToRadians);
            }

            Trinket CalculateAbs(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Abs(ToDecimal(args["value"]))
                );
            }
            /// <summary>
            /// The System.Math trig functions work in radians, so Cos of 3.14159 gives about -1.
            /// Degrees need ToRadians first.
            /// </summary>
            Trinket CalculateCos(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Cos(ToDecimal(args["value"]))
                );
            }
            /// <summary>
            /// Acos and Asin return NaN outside -1 to 1. For example, Acos(2) yields NaN, which
            /// ToValue turns into NotANumber.
            /// </summary>
            Trinket CalculateAcos(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Acos(ToDecimal(args["value"]))
                );
            }
            /// <summary>
            /// Cosh or Sinh of a large input such as 1000 overflows to infinity, and
            /// Convert.ToDecimal in ToValue then throws OverflowException.
            /// </summary>
            Trinket CalculateCosh(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Cosh(ToDecimal(args["value"]))
                );
            }
            Trinket CalculateTan(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Tan(ToDecimal(args["value"]))
                );
            }
            Trinket CalculateAtan(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Atan(ToDecimal(args["value"]))
                );
            }
            Trinket CalculateTanh(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Tanh(ToDecimal(args["value"]))
                );
            }
            Trinket CalculateSin(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Sin(ToDecimal(args["value"]))
                );
            }
            Trinket CalculateAsin(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Asin(ToDecimal(args["value"]))
                );
            }
            Trinket CalculateSinh(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    Math.Sinh(ToDecimal(args["value"]))
                );
            }

            /// <summary>
            /// Multiplies by a fixed factor: an input of 1 gives 57.29577951308232, which ToValue
            /// stores as 57.2957795130823.
            /// </summary>
            Trinket ToDegrees(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    57.29577951308232
                    * ToDecimal(args["value"])
                );
            }

            /// <summary>
            /// An input of 180 gives the double 3.1415926535897931, which is stored as
            /// 3.14159265358979.
            /// </summary>
            Trinket ToRadians(IReadOnlyDictionary<string, Trinket> args)
            {
                return ToValue(
                    0.017453292519943295
                    * ToDecimal(args["value"])
                );
            }

            /// <summary>
            /// A NaN result becomes NotANumber because decimal cannot hold NaN. Other values go
            /// through Convert.ToDecimal, which keeps at most 15 significant digits and throws
            /// OverflowException for infinities or magnitudes beyond the decimal range.
            /// </summary>
            NumericTrinket ToValue(double value)
            {
                if (double.IsNaN(value))
                {
                    return NumericTrinket.NotANumber();
                }
                else
                {
                    return NumericTrinket.Create(
                        Convert.ToDecimal(value)
                    );
                }
            }

            /// <summary>
            /// Converts any trinket to a numeric trinket and returns its value as a double. A NaN
            /// input and a null numeric value both become 0.0, so Cos of a NaN argument returns 1
            /// rather than NotANumber.
            /// </summary>
            double ToDecimal(Trinket t)
            {
                var decValue = TrinketConvert.ConvertToNumericTrinket(t);
                if (decValue.IsNaN)
                {
                    return 0.0;
                }
                else
                {
                    return Decimal.ToDouble(
                        decValue.Value ?? 0.0M
                    );
                }
            }
        }
    }
}
