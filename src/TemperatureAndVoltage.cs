namespace vera_queen
{
    public record TemperatureAndVoltage
    {
        public decimal TargetTemperature { get; init; }
        public decimal ActualTemperature { get; init; }
        public decimal AverageTemperature { get; init; }
        public decimal Voltage { get; init; }
    }
}
