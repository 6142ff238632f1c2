using System.Windows.Forms;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// The chart of one value type on the measure page: a title label above its ZedGraph chart.
    /// </summary>
    public partial class DeviceControlMeasureTypeChart : UserControl
    {
        public DeviceControlMeasureTypeChart()
        {
            InitializeComponent();
        }
    }
}
