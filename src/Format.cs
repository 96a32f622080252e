/*
 * Turns readings into display text: a nullable integer as invariant-culture digits or an infinity
 * sign, and temperature, voltage and IR as one fixed-width line.
 */
using System.CodeDom;
using System.Globalization;

namespace vera_queen
{
    public static partial class Format
    {
        /// <summary>
        /// A value of 42 gives "42"; null gives "∞".
        /// </summary>
        public static string ValueOrInfinity(int? x) {
            return x.HasValue ? string.Format(CultureInfo.InvariantCulture, "{0}", x) : "∞";
        }

        public static string TemperatureVoltageIR(TemperatureAndVoltage values, int irEnergy) {
            // Padding right-aligns temperature in 4 characters and voltage in 7; longer values are
            // not cut.
            return $"Temperature: {values.AverageTemperature.ToString("0").PadLeft(4)}°C, Voltage: {values.Voltage.ToString("0.00").PadLeft(7)}V, IR: {irEnergy}";
        }
    }

}
