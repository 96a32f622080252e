namespace vera_queen
{
    public record Measurement(
        GasColumn GasColumn,
        double MilligramPerLiter,
        double StandardDeviation
    )
    {
        /// <summary>
        /// Throws NotImplementedException for a GasColumn value that Format has no name for.
        /// </summary>
        public string Name => Format.GasColumnAsName(GasColumn);
    }
}
