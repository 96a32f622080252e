using System.Globalization;
using System.Text.Json;
using System.Threading.Tasks;

namespace vera_queen
{
    public static class DroneCommandExtension
    {
        public static async Task Start(this Drone drone)
        {
            await drone.Command("start");
        }

        public static async Task Clean(this Drone drone)
        {
            await drone.Command("clean");
        }

        public static async Task SwapSensor(this Drone drone)
        {
            await drone.Command("swap_sensor");
        }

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
