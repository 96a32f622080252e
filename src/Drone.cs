/*
 * Drone wraps a native library that talks to the instrument. Commands go out as text through
 * vera_send, and every reply or event comes back as a JSON string through the callback that Init
 * registers. Each message is queued onto the WPF dispatcher, parsed, and routed by its "type"
 * field either to a public Action hook or, for "command_done", to the task waiting on that
 * command. Construct the Drone first, then call Init before sending any command.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;

namespace vera_queen
{
    public class Drone
    {
         [DllImport("vera_drone.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void vera_init(MessageFunc func);

        [DllImport("vera_drone.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void vera_send(string message);

        [DllImport("vera_drone.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void vera_shutdown();


        /// <summary>
        /// The hooks are optional, and a null hook drops its message type. Init queues every
        /// message through the dispatcher, so the hooks run on the UI thread.
        /// </summary>
        public Action<string> OnText { get; set; }
        public Action<string> OnError { get; set; }
        public Action<ExperimentResult> OnMeasurementComplete { get; set; }
        public Action<TemperatureAndVoltage> OnUpdateTemperatureAndVoltage { get; set; }
        public Action<int> OnUpdateIREnergy { get; set; }
        public Action<bool> OnHeaterStatusChanged { get; set; }
        public Action OnReady { get; set; }

        /// <summary>
        /// Parses one message and switches on its "type" string. GetProperty throws if "type" or a
        /// required payload key is missing. For example, {"type":"say","text":"hi"} reaches OnText
        /// with "hi".
        /// </summary>
        void HandleMessage(string message)
        {
            using var json = JsonDocument.Parse(message);
            var root = json.RootElement;

            string Payload(string key) => root.GetProperty(key).GetString();
            switch (root.GetProperty("type").GetString())
            {
                case "say":
                    OnText?.Invoke(Payload("text"));
                    break;
                case "error":
                    OnError?.Invoke(Payload("message"));
                    break;
                case "ready_for_measure":
                    OnReady?.Invoke();
                    break;
                case "command_done":
                    HandleCommandDone(Payload("command"), Payload("response"));
                    break;
                case "measurement_complete":
                    HandleMeasurementComplete(root);
                    break;
                case "update_temperature_and_voltage":
                    HandleUpdateTemperatureAndVoltage(root);
                    break;
                case "update_ir_energy":
                    HandleUpdateIREnergy(root);
                    break;
                case "heater_status_changed":
                    HandleHeaterStatusChanged(root);
                    break;
                case "command_started":
                    break;
                // Any other type is reported through OnError with the raw JSON.
                default:
                    OnError?.Invoke($"Unknown message: {message}");
                    break;
            }
        }

        private void HandleHeaterStatusChanged(JsonElement root)
        {
            // Returns before reading "enabled", so when nothing subscribes the payload is never
            // parsed. The other Handle methods follow the same pattern.
            if (OnHeaterStatusChanged == null) return;
            var enabled = root.GetProperty("enabled").GetBoolean();
            OnHeaterStatusChanged(enabled);
        }

        void HandleCommandDone(String command, String response) {
            // A completion whose command text is not pending is dropped. Removing the entry before
            // completing it frees the key, so the same text can be sent again.
            if (!outstandingCommands.TryRemove(command, out var task)) {
                return;
            }
            task.TrySetResult(response);
        }

        void HandleUpdateIREnergy(JsonElement root)
        {
            if (OnUpdateIREnergy == null) return;
            var energy = root.GetProperty("energy").GetInt32();
            OnUpdateIREnergy(energy);
        }

        void HandleMeasurementComplete(JsonElement root)
        {
            if (OnMeasurementComplete == null) return;
            var result = DecodeResult(root);
            OnMeasurementComplete(result);
        }

        void HandleUpdateTemperatureAndVoltage(JsonElement root)
        {
            if (OnUpdateTemperatureAndVoltage == null) return;
            var values = DecodeTemperatureAndVoltage(root);
            OnUpdateTemperatureAndVoltage(values);
        }

        /// <summary>
        /// Only these four decimal fields are read. The record's double properties keep their
        /// default of 0.
        /// </summary>
        static TemperatureAndVoltage DecodeTemperatureAndVoltage(JsonElement root)
        {
            return new TemperatureAndVoltage {
                TargetTemperature = root.GetProperty("target_temperature").GetDecimal(),
                ActualTemperature = root.GetProperty("actual_temperature").GetDecimal(),
                AverageTemperature = root.GetProperty("average_temperature").GetDecimal(),
                Voltage = root.GetProperty("voltage").GetDecimal(),
            };
        }

        /// <summary>
        /// Each element of "list" becomes a Measurement in array order. "duration" is in seconds,
        /// so 12.5 gives a 12.5-second TimeSpan.
        /// </summary>
        static ExperimentResult DecodeResult(JsonElement root)
        {
            var list = root.GetProperty("list").EnumerateArray().Select((element) => new Measurement {
                Name = element.GetProperty("name").GetString(),
                MilligramPerLiter = element.GetProperty("mg/l").GetDecimal(),
                StandardDeviation = element.GetProperty("standardDeviation").GetDecimal()
            }).ToList();
            return new ExperimentResult
            {
                Duration = TimeSpan.FromSeconds(root.GetProperty("duration").GetDouble()),
                Id = root.GetProperty("id").GetString(),
                List = list,
            };
        }

        /// <summary>
        /// Maps the exact text sent to the native side to the source that HandleCommandDone
        /// completes, so only one copy of a given text can be pending at a time.
        /// </summary>
        ConcurrentDictionary<string, TaskCompletionSource<string>> outstandingCommands = new ConcurrentDictionary<string, TaskCompletionSource<string>>();

        public Drone()
        {
            // Hack: vera_drone needs to find some DLLs, guess a path for it
            var pathBase = Environment.GetEnvironmentVariable("VERA_DRONE_PATH");
            // With VERA_DRONE_PATH set to folder D, PATH becomes "D;" plus the old PATH, so D is
            // searched first. An unset or empty variable leaves PATH alone. The change is
            // process-wide and has to precede the first native call, because P/Invoke loads the
            // library on first use.
            if (!string.IsNullOrEmpty(pathBase))
            {
                var newPath = pathBase + ";" + Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", newPath);
            }
        }

        public void Init()
        {
            // The native side may call back on any thread, so the lambda only queues HandleMessage
            // to the WPF dispatcher. Application.Current must exist at that point.
            storedHandler = (message) =>
            {
                Application.Current.Dispatcher.InvokeAsync(() => HandleMessage(message));
            };
            vera_init(storedHandler);
        }

        private delegate void MessageFunc(string message);
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable, so the garbage collector does
        /// not collect it while native code can still call it. A second Init replaces it.
        /// </summary>
        static MessageFunc storedHandler;

        /// <summary>
        /// The source is registered before sending, so a reply that arrives immediately still finds
        /// it. Text that is already pending fails at once with ArgumentException and is not sent.
        /// </summary>
        public Task<string> SerializedCommand(string command)
        {
            var taskSource = new TaskCompletionSource<string>();
            if (!outstandingCommands.TryAdd(command, taskSource))
            {
                return Task.FromException<string>(new ArgumentException("Command already running", nameof(command)));
            }
            vera_send(command);
            return taskSource.Task;
        }

        public async Task<string> Command(string command, params (string, string)[] args)
        {
            // Builds {"command": ..., "args": {...}} with indented output. The text itself is the
            // pending-command key, so two concurrent calls with the same name and arguments
            // collide.
            var options = new JsonWriterOptions { Indented = true };

            using var stream = new MemoryStream();
            using var writer = new Utf8JsonWriter(stream, options);
            writer.WriteStartObject();
            writer.WriteString("command", command);
            writer.WriteStartObject("args");
           
            foreach (var (k, v) in args)
            {
                writer.WriteString(k, v);
            }
            writer.WriteEndObject();
            writer.WriteEndObject();

            // Flushing first ensures that all buffered bytes are in the stream before ToArray.
            await writer.FlushAsync();

            var utf8 = stream.ToArray();
            var fullCommand = Encoding.UTF8.GetString(utf8);

            return await SerializedCommand(fullCommand);
        }

        /// <summary>
        /// Sends a text command. With isDone, each line of the response goes to it, and the
        /// response comes back when a line satisfied it, null when none did.
        /// </summary>
        public async Task<string> SendAsync(string command, Func<string, bool> isDone = null)
        {
            var response = await SerializedCommand(command);
            // With isDone, a response of "a\nOK" and isDone = line => line == "OK" returns the
            // whole response because the second line matches. If no line matches, the result is
            // null.
            return isDone == null || response.Split('\n').Any(isDone) ? response : null;
        }

        public void Shutdown()
        {
            vera_shutdown();
        }
    }
}
