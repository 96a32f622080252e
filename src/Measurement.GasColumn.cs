/*
 * Builds a measurement from a parsed gas column, filling Name through Format.GasColumnAsName and
 * storing the readings as decimals.
 */
namespace vera_queen
{
    public partial record Measurement
    {
        public Measurement()
        {
        }

        public Measurement(
            GasColumn GasColumn,
            double MilligramPerLiter,
            double StandardDeviation
        )
        {
            this.GasColumn = GasColumn;
            Name = Format.GasColumnAsName(GasColumn);
            // The decimal cast throws OverflowException for NaN, infinity or a value beyond
            // decimal's range.
            this.MilligramPerLiter = (decimal)MilligramPerLiter;
            this.StandardDeviation = (decimal)StandardDeviation;
        }

        public GasColumn GasColumn { get; init; }
    }
}
