using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;

namespace vera_queen
{
    public static partial class DroneCommandExtension
    {
        public static async Task Start(this Drone drone)
        {
            await drone.Command("start");
        }

        /// <summary>
        /// This command cleans out the GC.
        /// </summary>
        public static async Task Clean(this Drone drone)
        {
            await drone.Command("clean");
        }

        /// <summary>
        /// This command "swaps the pumps" from one sample system to another.
        /// First time it is executed, V2 and V3 positions are swapped so that the C7+ is sampled.
        /// Second time it is executed, V2 and V3 positions are restore to the defaults.
        /// The +300 mL vial can only be sampled by one system or the other and does not interfere
        /// with the parallel option.
        /// </summary>
        public static async Task SwapSensor(this Drone drone)
        {
            await drone.Command("swap_sensor");
        }

        /// <summary>
        /// This command calibrates the sensor.
        /// </summary>
        public static async Task Calibrate(this Drone drone)
        {
            await drone.Command("calibrate");
        }

        public static async Task<string> ConfigRead(this Drone drone, string section, string key)
        {
            return await drone.Command("config_read", ("section", section), ("key", key));
        }

        public static async Task<System.TimeSpan> RepeatTime(this Drone drone) {
            var rawString = await drone.ConfigRead("General", "repeat.wait[s]");
            // Parse assuming invariant format, e.g. "180.0"
            var value = System.Convert.ToDouble(rawString, CultureInfo.InvariantCulture);
            return System.TimeSpan.FromSeconds(value);
        }

    }
}
