using System;

namespace vera_queen
{
    public static class Format
    {
        /// <summary>
        /// Returns a string like "Column1: X Column2: X, Oven: X, Voltage IR: V V V Y" where X is a
        /// temperature, V a voltage and Y the IR value provided.
        /// </summary>
        public static string TemperatureVoltageIR(TemperatureAndVoltage tempAndVoltage, int ir)
        {
            // Numbers use the default ToString, so digits and the decimal separator follow the raw
            // double and the current culture.
            return $"Column1: {tempAndVoltage.LEFT_COLUMN_TEMP} Column2: {tempAndVoltage.RIGHT_COLUMN_TEMP}, Oven: {tempAndVoltage.OVEN_TEMP}, Voltage IR: {tempAndVoltage.STACK_3V3} {tempAndVoltage.STACK_5V} {tempAndVoltage.STACK_12V} {ir}";
        }

        /// <summary>
        /// Null renders as ∞, matching the unlimited meaning of a null TotalLoopCount.
        /// </summary>
        public static string ValueOrInfinity(int? value)
        {
            return value.HasValue ? value.Value.ToString() : "∞";
        }

        /// <summary>
        /// Any GasColumn not listed throws NotImplementedException. That includes a parsed column
        /// number with no case here, and the exception surfaces through Measurement.Name.
        /// </summary>
        public static string GasColumnAsName(GasColumn column) => column switch
        {
            GasColumn.Methane => "CH4",
            GasColumn.CarbonDioxide => "CO2",
            GasColumn.BypassHydrogenSulfide => "H2S",
            GasColumn.Ethane => "Ethane",
            GasColumn.Propane => "Propane",
            GasColumn.Nitrogen => "Nitrogen",
            GasColumn.IsoButane => "Iso-Butane",
            GasColumn.NButane => "n-Butane",
            GasColumn.NeoPentane => "Neopentane",
            GasColumn.NPentane => "n-Pentane",
            GasColumn.IsoPentane => "Iso-Pentane",
            GasColumn.NotDefined => "Not Defined",
            GasColumn.ManualEntryUnknown => "Manual Entry - Unknown",
            GasColumn.ManualEntryC8 => "Manual Entry - C8",
            GasColumn.ManualEntryC9 => "Manual Entry - C9",
            GasColumn.ManualEntryC10 => "Manual Entry - C10",
            GasColumn.ManualEntryC11 => "Manual Entry - C11",
            GasColumn.ManualEntryMethane => "Manual Entry - Methane",
            _ => throw new NotImplementedException()
        };
    }
}
