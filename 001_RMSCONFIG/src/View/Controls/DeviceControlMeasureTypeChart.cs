using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace RMSCONFIG.View.Controls
{
    /// <summary>
    /// The chart of one value type on the measure page: a title label above its ZedGraph chart.
    /// </summary>
    public class DeviceControlMeasureTypeChart : UserControl
    {
        public System.Windows.Forms.Label lbl;
        public ZedGraphControl zgc;

        public DeviceControlMeasureTypeChart()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lbl = new System.Windows.Forms.Label();
            zgc = new ZedGraphControl();
            SuspendLayout();
            // 
            // lbl
            // 
            lbl.Dock = DockStyle.Top;
            lbl.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lbl.Name = "lbl";
            lbl.Size = new Size(400, 20);
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // zgc
            // 
            zgc.Dock = DockStyle.Fill;
            zgc.Name = "zgc";
            zgc.Size = new Size(400, 180);
            // 
            // DeviceControlMeasureTypeChart
            // 
            Controls.Add(zgc);
            Controls.Add(lbl);
            Name = "DeviceControlMeasureTypeChart";
            Size = new Size(400, 200);
            ResumeLayout(false);
        }
    }
}
