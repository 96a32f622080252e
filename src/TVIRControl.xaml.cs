/*
 * Shows temperatures and voltages together with IR energy, or only the IR value when the heater is
 * off.
 */
using System.Windows;
using System.Windows.Controls;

namespace vera_queen
{
    public partial class TVIRControl : UserControl
    {
        public TVIRControl()
        {
            InitializeComponent();
            // Passing true for the heater shows the formatted default readings at startup instead
            // of the heater-disabled message.
            Update(new TemperatureAndVoltage(), 0, true);
        }

        public void Update(TemperatureAndVoltage tv, int ir, bool heaterStatus)
        {

            if (heaterStatus)
            {
                Display.Text = Format.TemperatureVoltageIR(tv, ir);
            }
            else
            {
                Display.Text = $"Heater disabled, IR: {ir}";
            }
        }
    }
}
