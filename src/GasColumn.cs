namespace vera_queen
{
    /// <summary>
    /// Numbered as the analyser numbers its columns in the sample output.
    /// </summary>
    public enum GasColumn
    {
        Methane = 1,
        CarbonDioxide,
        BypassHydrogenSulfide,
        Ethane,
        Propane,
        Nitrogen,
        IsoButane,
        NButane,
        NeoPentane,
        IsoPentane,
        NPentane,
        NotDefined,
        ManualEntryUnknown,
        ManualEntryC8,
        ManualEntryC9,
        ManualEntryC10,
        ManualEntryC11,
        ManualEntryMethane
    }
}
