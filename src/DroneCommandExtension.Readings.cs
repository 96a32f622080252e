using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace vera_queen
{
    /// <summary>
    /// Each of these methods map to a Drone command.
    /// </summary>
    public static partial class DroneCommandExtension
    {
        /// <summary>
        /// The sample loop command runs an analysis of the given loop
        /// and returns one measurement per identified column.
        /// </summary>
        public static async Task<Measurement[]> SampleLoop(this Drone drone, int loop)
        {
            // The predicate returns true on "ANALYSIS DONE" and throws on "Exceeded time index".
            // Any other message returns false.
            var response = await drone.SendAsync($"SAMPLE_LOOP {loop}", delegate (string message)
            {
                if (message.Contains("ANALYSIS DONE"))
                {
                    return true;
                }
                else if (message.Contains("Exceeded time index"))
                {
                    throw new Exception("Measurement failed.");
                }

                return false;
            });

            // Extract numbers from response that are NEXT to PPM
            // EXAMPLE:
            // -> SAMPLE_LOOP 1
            // [vera_julia_output.sh] vera_julia_output.jl
            // Shell Done
            // Results written to:
            // 1, 1223.09, 439.326, 105.586, 404.872, 667.185, 1.0161e5, 151.682, 601.896
            // 135.54, 87.229, 46.671
            // Columns identified:
            // 1 : CH4                  PPM : 1223.09 %err =   9.29
            // 2 : CO2                  PPM :  439.33 %err =   8.00
            // 3 : H2S                  PPM :  105.59 %err =   8.41
            // 4 : Ethane               PPM :  404.87 %err =  10.44
            // 5 : Propane              PPM :  667.19 %err =  10.08
            // 6 : N2                   PPM : 10161 %err =   9.77
            // 7 : Isobutane            PPM :  151.68 %err =  10.66
            // 8 : Normal_Butane        PPM :  601.90 %err =  10.33
            // 9 : Neopentane           PPM :  135.54 %err =  29.85
            // 10 : Isopentane           PPM :   87.23 %err =  28.97
            // 11 : Normal_Pentane       PPM :   46.67 %err =  31.86
            // ANALYSIS DONE
            // -> 

            var lines = response.Split(new string[] { "\n" }, 
                StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            // Skip junk until we see "Columns Identified"
            int start = Array.LastIndexOf(lines, "Columns identified:") + 1;

            // We're looking for a line that looks like this.
            // "1 : CH4                  PPM : 1223.09 %err =   9.29"
            //
            // We will skip every line that is not a column result and parse out the values
            // Distill with LINQ
            var result = (from index in Enumerable.Range(start, lines.Length - start)
                         let line = lines[index]
                         where line.Contains("PPM")
                         let error = line.Split(new string[] {"err"}, System.StringSplitOptions.None)
                         let kv = error[0].Split(
                             new string[] { ":", "PPM", "%"}, 
                             System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries)
                        select new Measurement(
                            GasColumn: (GasColumn)int.Parse(kv[0]),
                            MilligramPerLiter: double.Parse(kv[2], CultureInfo.InvariantCulture),
                            StandardDeviation: double.Parse(error[1].Replace("=", ""), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture)
                        )).ToArray();

            // Example: "1 : CH4 PPM : 1223.09 %err = 9.29" splits on "err" and then on ":", "PPM",
            // "%" into kv = ["1","CH4","1223.09"] and error[1] = " = 9.29". The column number is
            // cast straight to GasColumn. The PPM and %err figures are stored unconverted in
            // MilligramPerLiter and StandardDeviation. If the header is missing, LastIndexOf gives
            // -1 and scanning starts at line 0. If no later line contains PPM, the array is empty.
            // Parsing uses the invariant culture and throws on a malformed result line.
            return result;
        }

        /// <summary>
        /// Read the heater status
        /// </summary>
        public static async Task<bool> ReadHeaterStatus(this Drone drone)
        {
            // True when a message contains "heater controller on", compared case-insensitively.
            var output = await drone.SendAsync("READ_HEATER_STATUS", (message) =>
            {
                // If it says Heater controller ON then return that we're enabled
                return message.ToLowerInvariant().Contains("heater controller on");
            });

            return output != null;
        }


        /// <summary>
        /// Read the IR wavelength profile
        /// The response comes as a CSV table with the following columns
        /// FILAMENT, FILTER, PULSES, TIME, ENERGY, I_PEAK, SIGNAL, INTENSITIES, THTA, 19
        /// </summary>
        public static async Task<int> ReadIRWavelengthProfile(this Drone drone)
        {
            // Perform request
            string output = await drone.SendAsync("READ_IR_WAVELENTH_PROFILE");

            // Get the ENERGY column of the second data record. Indexes are zero based.
            // The output looks like this which has two rows.'
            // I'm not sure why but the first row data is frequently junk (-1).
            // The second row should be data though.
            //
            // FILAMENT, FILTER, PULSES, TIME, ENERGY, I_PEAK, SIGNAL, INTENSITIES, THTA, 19
            // 0, -1, -1, 14.7453, -1, -1, -1, -1, -1, -1
            // 0, 0, 1, 332.773, 34000, -1, -1, 10.89455;560.3 ;14.35999;483.4 ;16.52432;456.7 ;23.668;464.5 ;25.57095;559.7 ;26.3431;565.5 ;28.6824;578.7 ;32.71329;570.6, -1


            string[] lines = output.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

            // We want the second row
            string line = lines[2];

            // Split by comma. Find the ENERGY column
            string[] columns = line.Split(new string[] { "," }, StringSplitOptions.None);

            // Convert to integer
            int energy = int.Parse(columns[4]);

            // After empty lines are removed, index 2 is the second data row below the header.
            // Output with fewer than three non-empty lines throws IndexOutOfRangeException, and a
            // non-integer ENERGY throws FormatException.
            return energy;
        }


        /// <summary>
        /// Returns the CURRENT, TARGET temperature and voltage
        /// 3V3, 5V, 12V, LEFT_TEMP, LEFT_TEMP_SETPOINT, RIGHT_TEMP, RIGHT_TEMP_SETPOINT, OVEN_TEMP, OVEN_TEMP_SETPOINT
        /// </summary>
        public static async Task<TemperatureAndVoltage> ReadTemperatureAndVoltage(this Drone drone)
        {
            // Perform request
            string output = await drone.SendAsync("READ_TEMP_VOLT");


            // lines[1] is the first row after the header. Columns are read by position in the
            // order listed in the summary, so at least nine values are required.
            string[] lines = output.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            // Get the second line in the CSV file and split into columns
            string[] columns = lines[1].Split(new string[] {","}, System.StringSplitOptions.None);

            // Values parse with the invariant culture. A missing or non-numeric column throws, and
            // no partial result is returned.
            var result = new TemperatureAndVoltage
            {
                STACK_3V3 = double.Parse(columns[0], CultureInfo.InvariantCulture),
                STACK_5V = double.Parse(columns[1], CultureInfo.InvariantCulture),
                STACK_12V = double.Parse(columns[2], CultureInfo.InvariantCulture),

                LEFT_COLUMN_TEMP = double.Parse(columns[3], CultureInfo.InvariantCulture),
                LEFT_COLUMN_TEMP_TGT = double.Parse(columns[4], CultureInfo.InvariantCulture),

                RIGHT_COLUMN_TEMP = double.Parse(columns[5], CultureInfo.InvariantCulture),
                RIGHT_COLUMN_TEMP_TGT = double.Parse(columns[6], CultureInfo.InvariantCulture),

                OVEN_TEMP = double.Parse(columns[7], CultureInfo.InvariantCulture),
                OVEN_TEMP_TGT = double.Parse(columns[8], CultureInfo.InvariantCulture)
            };

            return result;
        }
    }

}
