/*
 * Snapshot of heater and supply readings. Drone's decoder fills only the four decimal properties,
 * so the double properties stay 0 on records it produces.
 */
namespace vera_queen
{
    public record TemperatureAndVoltage
    {
        public decimal TargetTemperature { get; init; }
        public decimal ActualTemperature { get; init; }
        public decimal AverageTemperature { get; init; }
        public decimal Voltage { get; init; }

        public double STACK_3V3 { get; init; }
        public double STACK_5V { get; init; }
        public double STACK_12V { get; init; }
        public double LEFT_COLUMN_TEMP { get; init; }
        public double LEFT_COLUMN_TEMP_TGT { get; init; }
        public double RIGHT_COLUMN_TEMP { get; init; }
        public double RIGHT_COLUMN_TEMP_TGT { get; init; }
        public double OVEN_TEMP { get; init; }
        public double OVEN_TEMP_TGT { get; init; }
    }
}
