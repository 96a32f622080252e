using System;

namespace vera_queen
{
    public static partial class Format
    {
        /// <summary>
        /// Any GasColumn not listed throws NotImplementedException. That includes a parsed column
        /// number with no case here, and the exception surfaces when a Measurement is built from it.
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
