using System.CodeDom;
using System.Globalization;

namespace vera_queen
{
    public static class Format
    {
        public static string ValueOrInfinity(int? x) {
            return x.HasValue ? string.Format(CultureInfo.InvariantCulture, "{0}", x) : "∞";
        }

        public static string TemperatureVoltageIR(TemperatureAndVoltage values, int irEnergy) {
            return $"Temperature: {values.AverageTemperature.ToString("0").PadLeft(4)}°C, Voltage: {values.Voltage.ToString("0.00").PadLeft(7)}V, IR: {irEnergy}";
        }
    }

}
