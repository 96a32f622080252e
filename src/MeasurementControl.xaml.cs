/*
 * Shows one measurement as its name, value and deviation; a null model blanks all three fields.
 */
using System.Windows;
using System.Windows.Controls;

namespace vera_queen
{
    public partial class MeasurementControl : UserControl
    {
        public MeasurementControl()
        {
            InitializeComponent();
        }

        public void SetModel(Measurement value)
        {
            if (value == null)
            {
                Denotation.Text = "";
                Value.Text = "";
                Deviation.Text = "";
            }
            else
            {
                Denotation.Text = value.Name;
                // Values are shown with two decimals and a unit, e.g. 1223.09 becomes "1223.09
                // mg/l" and a deviation of 9.3 becomes "± 9.30 mg/l".
                Value.Text = $"{value.MilligramPerLiter:0.00} mg/l";
                Deviation.Text = $"± {value.StandardDeviation:0.00} mg/l";
            }
        }
    }
}
