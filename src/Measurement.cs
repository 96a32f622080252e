/*
 * One named result with its concentration in mg/l and its standard deviation.
 */
namespace vera_queen
{
    public partial record Measurement
    {
        public string Name { get; init; }
        public decimal MilligramPerLiter { get; init; }
        public decimal StandardDeviation { get; init; }
    }
}
